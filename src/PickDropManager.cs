/*
 * Drives one bus stop, a trigger zone whose children 0 and 1 are parking spots. Start pulls the
 * bus, prisoners, destination points and fade image from GameManager.instance and lists the seats
 * under the bus's PrisonerSeats child. When the Player bus enters without the prisoner parent
 * under it, the bus is frozen and parked, and Update walks prisoner i to seat i. BusMovement then
 * parents the prisoners to the bus, and EnableBusMovement returns control. When the bus enters
 * carrying them, they walk to destination point i, and CompleteLevel sets the static LevelComplete
 * that GameManager's GameLoop polls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
public class PickDropManager : MonoBehaviour
{
    private GameObject activeBus;
    private GameObject pickCam;
    private GameObject dropCam;
    private GameObject prisonerParent;

    private Rigidbody busRigidBody;
    private List<GameObject> prisoners;

    private NavMeshAgent prisonerNavMesh;
    private List<Transform> PrisonerSeatTransforms;
    private List<GameObject> PrisonerDestinationTransforms;

    /// <summary>
    /// The two prisoner flags select which walking phase Update runs each frame, and busCanMove
    /// makes Update start EnableBusMovement.
    /// </summary>
    private bool prisonerCanMoveToSeats, prisonerCanMoveToDestination, reachedDestination, busCanMove, showObjective;
    public static bool lookToDestination;

    private Transform busPickPos, busPickPos2, arrow;
    private GameObject fadeImage;
    private int selectedLevel, totalSeats, totalPrisoners;

    /// <summary>
    /// Static and shared by every PickDropManager in the scene; each instance's Initialize resets
    /// it along with lookToDestination and count.
    /// </summary>
    public static bool LevelComplete;
    private static PickDropManager instance;
    private static int count;
    private Animator busAnimator;


    void Start()
    {
        Initialize();
    }
    private void Initialize()
    {
        count = 0;
        lookToDestination = false;
        LevelComplete = false;
        PrisonerSeatTransforms = new List<Transform>();
        PrisonerDestinationTransforms = new List<GameObject>();
        prisoners = new List<GameObject>();
        selectedLevel = LevelSelcectionScript.selectedLevelNumber;
        activeBus = GameManager.instance.getActivePlayer();
        busAnimator = activeBus.GetComponent<Animator>();
        arrow = GameManager.instance.getArrow();
        prisoners = GameManager.instance.getActivePrisoners();
        prisonerParent = GameManager.instance.getPrisonerParent();
        PrisonerDestinationTransforms = GameManager.instance.getPrisonerDestinationPoints();

        pickCam = activeBus.transform.FindChild("Camera").gameObject;
        dropCam = activeBus.transform.FindChild("CameraDestination").gameObject;
        busRigidBody = activeBus.GetComponent<Rigidbody>();

        
        foreach (var unit in prisoners)
        {
            unit.GetComponent<NavMeshAgent>().enabled = false;

        }
        // Seat order follows the PrisonerSeats children. Update indexes seats and destination
        // points by prisoner index, so there must be at least as many of each as there are
        // prisoners.
        totalSeats = activeBus.transform.FindChild("PrisonerSeats").transform.childCount;
        for (int i = 0; i < totalSeats; i++)
        {

            PrisonerSeatTransforms.Add(activeBus.transform.FindChild("PrisonerSeats").transform.GetChild(i));

        }
        prisonerCanMoveToSeats = false;
        busCanMove = false;
        busPickPos = transform.GetChild(0).transform;
        busPickPos2 = transform.GetChild(1).transform;
        fadeImage = GameManager.instance.getFadeImage();
    }
    void Update()
    {
        if (prisonerCanMoveToSeats)
        {
            pickCam.SetActive(true);
            for (int i = 0; i < prisoners.Count; i++)
            {
                // SetDestination is reissued every frame for every prisoner, including those
                // already seated.
                prisoners[i].GetComponent<NavMeshAgent>().SetDestination(PrisonerSeatTransforms[i].position);
                CheckSeatsReached(i);

            }
        }

        if (prisonerCanMoveToDestination)
        {
            dropCam.SetActive(true);
            for (int i = 0; i < prisoners.Count; i++)
            {
                prisoners[i].GetComponent<NavMeshAgent>().SetDestination(PrisonerDestinationTransforms[i].transform.position);
                CheckDestinationReached(i);

            }
        }
        if (busCanMove)
        {
            StartCoroutine(EnableBusMovement());
        }
    }
    private void ShowFinishObjective()
    {
        // Starting a coroutine by string needs the name to match the GameManager method exactly.
        GameManager.instance.StartCoroutine("EnableFinishObjectiv");
        showObjective = false;
    }
    /// <summary>
    /// Closes the doors. After 2 seconds it turns off the prisoners' agents so that, as children of
    /// the bus, they follow its transform, then hides both zone cameras and gives the bus its
    /// physics and driver control back.
    /// </summary>
    IEnumerator EnableBusMovement()
    {
        busAnimator.SetBool("openDoors", false);
        yield return new WaitForSeconds(2f);

        foreach (var unit in prisoners)
        {
            unit.GetComponent<NavMeshAgent>().enabled = false;

        }
        pickCam.SetActive(false);
        dropCam.SetActive(false);
        busRigidBody.constraints = RigidbodyConstraints.None;
        activeBus.GetComponent<RCC_CarControllerV3>().canControl = true;
        busCanMove = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Pickup case: prisonerParent is not yet a descendant of the bus, so the prisoners are
        // still waiting here.
        if (other.gameObject.tag == "Player" && !prisonerParent.transform.IsChildOf(other.gameObject.transform))
        {
            // getInstance returns the zone whose prisoners are moving.
            instance = this;
            lookToDestination = true;
            fadeImage.SetActive(true);
            activeBus.GetComponent<RCC_CarControllerV3>().canControl = false;
            busRigidBody.constraints = RigidbodyConstraints.FreezeAll;
            // The bus named PrisonerBusOk1 parks at child 0, any other bus at child 1.
            if (activeBus.name == "PrisonerBusOk1")
            {
                activeBus.transform.position = busPickPos.position;
                activeBus.transform.rotation = busPickPos.rotation;
            }
            else
            {
                activeBus.transform.position = busPickPos2.position;
                activeBus.transform.rotation = busPickPos2.rotation;
            }
            // The doors open 1.2 seconds after parking, while the prisoners start walking at once.
            StartCoroutine(OpenDoors(true, 1.2f));
            
            foreach (var unit in prisoners)
            {
                unit.GetComponent<NavMeshAgent>().enabled = true;
                unit.GetComponent<Animator>().SetBool("isWalking", true);
            }
            prisonerCanMoveToSeats = true;
        }
        // Drop-off case: BusMovement has already parented the prisoners to the bus.
        if (other.gameObject.tag == "Player" && prisonerParent.transform.IsChildOf(other.gameObject.transform))
        {
            
            fadeImage.SetActive(true);
            activeBus.GetComponent<RCC_CarControllerV3>().canControl = false;
            busRigidBody.constraints = RigidbodyConstraints.FreezeAll;
            if (activeBus.name == "PrisonerBusOk1")
            {
                activeBus.transform.position = busPickPos.position;
                activeBus.transform.rotation = busPickPos.rotation;
            }
            else
            {
                activeBus.transform.position = busPickPos2.position;
                activeBus.transform.rotation = busPickPos2.rotation;
            }
            busAnimator.SetBool("openDoors",true);
            // Detaches the prisoners from the bus, so they stay behind when it drives off.
            prisonerParent.transform.SetParent(null);
            foreach (var unit in prisoners)
            {
                unit.GetComponent<NavMeshAgent>().enabled = true;
                unit.GetComponent<Animator>().SetBool("canSit", false);
                unit.GetComponent<Animator>().SetBool("isWalking", true);
            }
            prisonerCanMoveToDestination = true;
            // Turning off this zone's collider makes the drop-off run only once.
            gameObject.GetComponent<BoxCollider>().enabled = false;

        }

    }
    private void OnTriggerExit(Collider other)
    {
        // Fires as the loaded bus leaves the zone where BusMovement parented the prisoners. It
        // starts the finish-objective timer and turns this collider off, so the pickup cannot
        // repeat.
        if (other.gameObject.tag == "Player" && prisonerParent.transform.IsChildOf(other.gameObject.transform))
        {
            ShowFinishObjective();
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }
    }
    IEnumerator OpenDoors(bool canOpen, float time)
    {
        yield return new WaitForSeconds(time);
        busAnimator.SetBool("openDoors", canOpen);
    }
    public bool canPrisonerMove()
    {
        return prisonerCanMoveToSeats;
    }
    /// <summary>
    /// Returns the zone last entered for a pickup or, before any pickup, the first PickDropManager
    /// that FindObjectOfType finds.
    /// </summary>
    public static PickDropManager getInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<PickDropManager>();
        }
        return instance;
    }
    void CheckSeatsReached(int index)
    {
        // Once every prisoner sits, the last index schedules BusMovement 3 s later. This runs every
        // frame, so more calls queue until BusMovement clears prisonerCanMoveToSeats.
        if (index == prisoners.Count - 1 && prisoners.TrueForAll(p => p.GetComponent<Animator>().GetBool("canSit")))
        {

            Invoke("BusMovement", 3f);

        }


        NavMeshAgent agent = prisoners[index].GetComponent<NavMeshAgent>();

        // Arrival test: no path still being computed, within stopping distance, and either no path
        // left or no velocity.
        if (!agent.pathPending)
        {
            if (agent.remainingDistance <= agent.stoppingDistance)
            {
                if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                {
                    // Faces the seat and sets canSit, which the all-seated check at the top of
                    // this method sees on a later call.
                    prisoners[index].transform.rotation = PrisonerSeatTransforms[index].rotation;
                    prisoners[index].GetComponent<Animator>().SetBool("isWalking", false);
                    prisoners[index].GetComponent<Animator>().SetBool("canSit", true);

                }
            }
        }


    }

    private void BusMovement()
    {

        // This parenting is what later makes OnTriggerEnter and OnTriggerExit treat the bus as
        // loaded.
        prisonerParent.transform.SetParent(activeBus.transform);
        prisonerCanMoveToSeats = false;
        busCanMove = true;
        showObjective = false;
    }
    void CheckDestinationReached(int index)
    {
        NavMeshAgent agent = prisoners[index].GetComponent<NavMeshAgent>();

        if (!agent.pathPending)
        {
            if (agent.remainingDistance <= agent.stoppingDistance)
            {
                if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                {
                    prisoners[index].GetComponent<Animator>().SetBool("isWalking", false);
                    // The last index, once every prisoner has arrived, ends the trip: fade at 0.2
                    // s, LevelComplete at 1.2 s.
                    if (index == prisoners.Count - 1 && prisoners.TrueForAll(p => !p.GetComponent<Animator>().GetBool("isWalking")))
                    {
                        prisonerCanMoveToDestination = false;
                        Invoke("ScreenFade", 0.2f);
                        Invoke("CompleteLevel", 1.2f);
                    }


                }
            }
        }
    }
    private void ScreenFade()
    {
        fadeImage.SetActive(true);
    }

    private void CompleteLevel()
    {
        // GameManager.RoundPlaying stops waiting on the first frame it sees this set.
        LevelComplete = true;
    }
}
