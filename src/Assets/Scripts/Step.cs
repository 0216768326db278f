/*
 * Holds one step's anchor points, used by Stair, Character and GameManager for placement, and
 * applies one colour or sorting order to every sprite in stepSprites; an empty list changes
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Step : MonoBehaviour
{
    public Transform stepBack;
    public List<SpriteRenderer> stepSprites = new List<SpriteRenderer>();
    public Transform topRight;
    public Transform topLeft;
    public Transform bottomRight;
    public Transform topMiddle;
    public Transform standingPoint;
    public Transform sceneryObjectPoint;
    public Transform enemyStandingPoint;

    public void assignColorToSprite(Color color)
    {
        for(int i = 0; i < stepSprites.Count; i++)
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
