/*
 * Clears the prisoner's isWalking and canSit Animator flags at start. Each frame it asks
 * PickDropManager.getInstance whether prisoners are walking to seats, and logs CanMove while they
 * are.
 */
using UnityEngine;
using UnityEngine.AI;
public class PrisonerAnimationController : MonoBehaviour
{
    private Animator prisonerAnimator;


    void Start()
    {
        prisonerAnimator = gameObject.GetComponent<Animator>();
        prisonerAnimator.SetBool("isWalking", false);
        prisonerAnimator.SetBool("canSit", false);
    }

    void Update()
    {
        if (PickDropManager.getInstance().canPrisonerMove())
        {
            print("CanMove");
        }

    }

}
