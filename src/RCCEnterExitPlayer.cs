/*
 * Lets the walking player get into the train, a carriage or the cab. It shows buttons based on
 * what a short forward raycast or a trigger touches. Each frame, Update casts maxRayDistance ahead
 * and, depending on the hit's tag, toggles buttons and remembers the carriage. The button handlers
 * then move MainController's fpsController to spawn points. Getting into the train is deferred:
 * the button only sets canAct, and the next frame whose ray still hits the EnterTrain object
 * starts Act on that object's parent RCCEnterExitCar. Entering a carriage or the cab saves the
 * player's position on the carriage, so leaving returns the player there.
 */
using UnityEngine;
using UnityEngine.UI;

public class RCCEnterExitPlayer : MonoBehaviour {
    public Button getInButton;
    public Button getInCarriageButton;
    public Button getOutCarriageButton;

    public Button getInCabinButton;
    public Button getOutCabinButton;

    bool showGui;
    public float maxRayDistance = 2f;
    RaycastHit hit;
    const string exitEnterButton = "ExitEnterButton";
    bool canAct;
    Vector3 raycastDirection;

    bool inside;
    Train currentCarriage;

    public bool inCabin;

    void Start()
    {
        getInButton.onClick.AddListener(() =>
        {
            // This only flags the request. The actual entry happens in Update while the ray still
            // hits the EnterTrain object, and the flag stays set until then.
            canAct = true;
            Debug.Log("canAct = true");
            showGui = false;
            Debug.Log("!!!!!!!!!!!!!");
            showGui = false;
            getInButton.gameObject.SetActive(false);
        });

        getInCarriageButton.onClick.AddListener(() =>
        {
            GetInCarriage();
        });
        getOutCarriageButton.onClick.AddListener(() =>
        {
            GetOutCarriage();
        });

        getInCabinButton.onClick.AddListener(() =>
        {
            GetInCabine();
        });
        getOutCabinButton.onClick.AddListener(() =>
        {
            GetOutCabine();
        });


        // This is local forward. TransformDirection turns it into the player's current facing each
        // frame.
        raycastDirection = new Vector3(0, 0, 1);
    }

    void OnDisable()
    {
        getInButton.gameObject.SetActive(false);
    }

    void Update()
    {
        Vector3 worldDirection = transform.TransformDirection(raycastDirection);
        Debug.DrawRay(transform.position, worldDirection * maxRayDistance, Color.green, 0.5f);
        if (Physics.Raycast(transform.position, worldDirection, out hit, maxRayDistance))
        {

            if (hit.transform.CompareTag("EnterTrain"))
            {
                showGui = true;
                getInButton.gameObject.SetActive(true);

                // canAct is cleared right after Act starts, so one click starts it only once.
                if (canAct)
                {
                    StartCoroutine(hit.transform.parent.GetComponent<RCCEnterExitCar>().Act(gameObject));
                    canAct = false;
                }
            }
            else if (!inside && hit.transform.CompareTag("EnterCarriage") && MainController.Instance.doorsOpen)
            {
                // Carriage entry is offered only while the player is not inside and MainController
                // reports the doors open. The hit carriage is kept for the get-in and get-out
                // handlers.
                getInCarriageButton.gameObject.SetActive(true);
                getOutCarriageButton.gameObject.SetActive(false);
                currentCarriage = hit.transform.GetComponent<Train>();
            }
            else if (hit.transform.CompareTag("ExitCarriage"))
            {
                getInCarriageButton.gameObject.SetActive(false);
                getOutCarriageButton.gameObject.SetActive(true);
            }
            else if (hit.transform.CompareTag("ExitCabine") && inCabin)
            {
                getInCarriageButton.gameObject.SetActive(false);
                getOutCarriageButton.gameObject.SetActive(false);
                getOutCabinButton.gameObject.SetActive(true);
            }
            else
            {
                // Any other tag hides only the carriage buttons. The train and cabin buttons keep
                // their current state.
                getInCarriageButton.gameObject.SetActive(false);
                getOutCarriageButton.gameObject.SetActive(false);
                showGui = false;

            }
        }
        else
        {
            // When nothing is hit, the train and carriage buttons are hidden. The cabin buttons
            // are left as they are; only the triggers and the cabin handlers change them.
            getInButton.gameObject.SetActive(false);
            getInCarriageButton.gameObject.SetActive(false);
            getOutCarriageButton.gameObject.SetActive(false);
            showGui = false;
        }
    }

    void GetInCarriage()
    {
        inside = true;
        getInCarriageButton.gameObject.SetActive(false);
        // The pre-entry position is saved on the carriage, so GetOutCarriage can put the player
        // back where they were.
        currentCarriage.out_spawn_point = transform.position;
        MainController.Instance.fpsController.transform.position = currentCarriage.inner_spawn_points[0].position;
        // The cab collider of mainTrain.prev is switched off while the player rides in a carriage.
        MainController.Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = false;
    }
    void GetOutCarriage()
    {
        inside = false;
        getOutCarriageButton.gameObject.SetActive(false);

        MainController.Instance.fpsController.transform.position = currentCarriage.out_spawn_point;

    }

    void GetInCabine()
    {
        inside = true;
        inCabin = true;
        getInCabinButton.gameObject.SetActive(false);
        // Here currentCarriage is the Train found by OnTriggerEnter on an EnterCabine trigger, and
        // it stores the return position.
        currentCarriage.out_spawn_point = transform.position;
        // The player is placed at the second child of prev's cabin. Then every renderer under prev
        // is hidden except the cabin's own, and the cabin collider is enabled.
        MainController.Instance.fpsController.transform.position = MainController.Instance.mainTrain.prev.cabin.transform.GetChild(1).position;

        MainController.Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = true;

        Renderer[] renderers = MainController.Instance.mainTrain.prev.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
            r.enabled = false;

        MainController.Instance.mainTrain.prev.cabin.GetComponent<Renderer>().enabled = true;

        MainController.Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = true;

        Debug.Log("ENABLE CABIN");
    }

    void GetOutCabine()
    {
        inside = false;
        inCabin = false;
        getOutCabinButton.gameObject.SetActive(false);

        MainController.Instance.fpsController.transform.position = currentCarriage.out_spawn_point;

        // This undoes GetInCabine. Every renderer under prev is shown again, then the cabin's
        // renderer and collider are turned off.
        Renderer[] renderers = MainController.Instance.mainTrain.prev.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
            r.enabled = true;

        MainController.Instance.mainTrain.prev.cabin.GetComponent<Renderer>().enabled = false;
        MainController.Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = false;
    }

    void OnTriggerEnter(Collider coll)
    {
        if(coll.transform.CompareTag("EnterCabine"))
        {
            // The cab trigger sets currentCarriage from its parent Train, so entering and leaving
            // the cab use that carriage's saved position.
            currentCarriage = coll.GetComponentInParent<Train>();
            getInCabinButton.gameObject.SetActive(true);
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.transform.CompareTag("EnterCabine"))
        {
            getInCabinButton.gameObject.SetActive(false);
        }
    }
}
