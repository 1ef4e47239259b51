/*
 * Switches a turnout between its main and branch routes when a click lands near its on-screen
 * control. Awake starts it on main. Each state enables the chosen route's collider and the block
 * collider of the other route, and colors the control green for main or red for branch.
 */
using UnityEngine;

//---------------------------------------------------------
//attached to the turnout colliders.
//this script controls switching between the main and branch,
//sets the sprite for the onscreen button, and sets color of button
//---------------------------------------------------------
public class TurnoutScript : MonoBehaviour
{
    public EdgeCollider2D mainEdgeCollider;
    public EdgeCollider2D branchEdgeCollider;
    public EdgeCollider2D mainBlockEdgeCollider;
    public EdgeCollider2D branchBlockEdgeCollider;
    public GameObject turnoutControl;

    SpriteRenderer SR;
    /// <summary>
    /// Holds the current route so the next click can flip it.
    /// </summary>
    bool main;

    private void Awake()
    {
        SR = turnoutControl.GetComponent<SpriteRenderer>();
        SetMain();
    }

    public bool MouseButtonDown(Vector3 worldPosition)
    {
        // A click within 0.15 units of the control flips the route and returns true; any farther
        // click leaves the state unchanged and returns false.
        if(Vector3.Distance(worldPosition,turnoutControl.transform.position) <= 0.15f)
        {
            if (main)
                SetBranch();
            else
                SetMain();
            return true;
        }
        return false;
    }

    private void SetMain()
    {
        SR.color = Color.green;
        main = true;
        mainEdgeCollider.enabled = true;
        branchEdgeCollider.enabled = false;
        mainBlockEdgeCollider.enabled = false;
        branchBlockEdgeCollider.enabled = true;
    }

    private void SetBranch()
    {
        SR.color = Color.red;
        main = false;
        mainEdgeCollider.enabled = false;
        branchEdgeCollider.enabled = true;
        mainBlockEdgeCollider.enabled = true;
        branchBlockEdgeCollider.enabled = false;
    }

}
