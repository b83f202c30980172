/*
 * One flight of stairs. generateSteps colours and sorts the base step, stacks random extra copies
 * each at the previous step's topLeft, and puts a random scenery prefab on the last one.
 * GameManager places and mirrors the stair, then reads steps, lastStep and isRightDirectionStair
 * to move characters and enemies.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stair : MonoBehaviour
{
    private int minNumSteps = 2;
    private int maxNumSteps = 6;

    private int numSteps;

    public Step baseStep;

    public GameObject[] sceneryPrefabs;

    public List<Step> steps = new List<Step>();
    public Step lastStep;

    public SpriteRenderer stairBack;

    public bool isRightDirectionStair;

    public void generateSteps(Color color, int zIndex)
    {
        stairBack.color = color;
        stairBack.sortingOrder = zIndex;

        baseStep.assignColorToSprite(color);
        baseStep.assignZIndexToSprite(zIndex);

        steps.Add(baseStep);
        // Integer Random.Range excludes its upper bound, so this gives 1 to 6 copies and the stair
        // has 2 to 7 steps counting the base. lastStep is therefore always set.
        numSteps = UnityEngine.Random.Range(minNumSteps - 1, maxNumSteps + 1);
        for (int i = 0; i < numSteps; i++)
        {
            GameObject orig = Instantiate(baseStep.gameObject, Vector3.zero, Quaternion.identity);
            Step step = orig.GetComponent<Step>();
            step.transform.position = steps[steps.Count - 1].topLeft.position;
            // Each copy takes the same parent as the base step.
            step.transform.parent = baseStep.transform.parent;
            step.assignColorToSprite(color);
            step.assignZIndexToSprite(zIndex);
            steps.Add(step);
            lastStep = step;
        }

        GameObject scenery = Instantiate(sceneryPrefabs[UnityEngine.Random.Range(0, sceneryPrefabs.Length)], lastStep.sceneryObjectPoint.position, Quaternion.identity);

        SpriteRenderer sprite = scenery.GetComponentInChildren<SpriteRenderer>();
        sprite.color = color;
        // The scenery sorts one above the stair, so it draws in front of its steps.
        sprite.sortingOrder = zIndex + 1;
        scenery.transform.parent = lastStep.transform;

    }

}
