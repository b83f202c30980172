/*
 * Holds one step's sprites and the anchor points other scripts use. topLeft stacks the next step,
 * topRight starts the next stair, topMiddle and standingPoint guide climbing, and
 * enemyStandingPoint and sceneryObjectPoint place objects. Both methods apply one colour or
 * sorting order to every listed sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class Step : MonoBehaviour
{

    public Transform stepBack;
    public Transform topRight;
    public Transform topLeft;
    public Transform bottomRight;
    public Transform topMiddle;

    public Transform standingPoint;

    public Transform sceneryObjectPoint;

    public Transform enemyStandingPoint;

    public List<SpriteRenderer> stepSprites = new List<SpriteRenderer>();

    public void assignColorToSprite(Color color)
    {
        for (int i = 0; i < stepSprites.Count; i++)
        {
            stepSprites[i].color = color;
        }
    }

    public void assignZIndexToSprite(int index)
    {
        for (int i = 0; i < stepSprites.Count; i++)
        {
            stepSprites[i].sortingOrder = index;
        }

    }
}
