/*
 * Builds one stair from its base step: it tints and orders the back and base sprites, stacks
 * copies of the base step each at the previous step's topLeft, and places a random scenery object
 * on the top step. GameManager and Character then read steps, lastStep and isRightDirectionStair.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stair : MonoBehaviour
{
    public List<Step> steps= new List<Step>();
    private int numSteps;
    public Step baseStep;
    public GameObject[] sceneryPrefabs;
    public Step lastStep;
    private int minNumSteps = 2;
    private int maxNumSteps = 6;

    public SpriteRenderer stairBack;

    public bool isRightDirectionStair;

    public void generateSteps(Color color, int zIndex)
    {
        stairBack.color = color;
        stairBack.sortingOrder = zIndex;
        baseStep.assignColorToSprite(color);
        baseStep.assignZIndexToSprite(zIndex);

        steps.Add(baseStep);
        // Random.Range with ints excludes the upper bound, so 1 to 6 extra steps are added, giving
        // 2 to 7 steps counting the base; since at least one is added, the loop always sets
        // lastStep.
        numSteps = Random.Range(minNumSteps-1, maxNumSteps+1);
        int counter = 0;
        while(counter < numSteps)
        {
            GameObject newStep = Instantiate(baseStep.gameObject, Vector3.zero, Quaternion.identity);
            Step newStepScript = newStep.GetComponent<Step>();
            newStepScript.transform.position = steps[steps.Count - 1].topLeft.position;
            newStepScript.transform.parent = baseStep.transform.parent;
            newStepScript.assignColorToSprite(color);
            newStepScript.assignZIndexToSprite(zIndex);
            steps.Add(newStepScript);
            lastStep = newStepScript;
            counter++;
        }


        GameObject newSceneryObject = Instantiate(sceneryPrefabs[Random.Range(0,sceneryPrefabs.Length)], lastStep.sceneryObjectPoint.position, Quaternion.identity);
        SpriteRenderer sceneryRend = newSceneryObject.GetComponentInChildren<SpriteRenderer>();
        sceneryRend.color = color;
        sceneryRend.sortingOrder = zIndex + 1;
        newSceneryObject.transform.parent = lastStep.transform;
    }
}
