/*
 * Clickable resource node that grants a random resource per click and, after enough clicks, enters
 * a timed cooldown shown as an on-screen counter. It shares state with the scene's
 * ResourceTracker. Cooling patches join its trackedResources and savedResources. CheckID, run from
 * Start, restores clicks and timer from the tracker's loadedResources, which the tracker fills in
 * its Awake. Update advances the timer and picks clicks with the mouse, and Click grants the
 * resource.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ResourcePatch : MonoBehaviour {

    public string ID;
    RaycastHit hit;

    public List<Resource.ResourceType> resourcesGenerated;

    public ItemDrops parentDropObject;

    public int cooldown;
    public int clicksForCooldown;

    public int currentClicks;
    public float timer;
    public bool coolingDown;

    public bool loaded;

    /// <summary>
    /// Update sets this whenever the patch is cooling or has partial clicks, and only CheckID
    /// clears it. The tracker saves only patches that have it set.
    /// </summary>
    public bool needToSave;

    private void Start() {

        parentDropObject = FindObjectOfType<ItemDrops>();

        Transform child = transform.GetChild(0);
        // Gives the first child a random yaw and keeps its pitch and roll.
        child.eulerAngles = new Vector3(child.eulerAngles.x, UnityEngine.Random.Range(0,360), child.eulerAngles.z);

        CheckID();

    }

    private void Update()
    {

        if (coolingDown || currentClicks != 0)
        {
            needToSave = true;
        }

        if (coolingDown)
        {
            timer += Time.deltaTime;

            // Ending the cooldown drops the patch from tracking, and the block below zeroes the
            // timer in the same frame.
            if(timer > cooldown)
            {
                coolingDown = false;
                FindObjectOfType<ResourceTracker>().trackedResources.Remove(this);
            }

        }

        if (!coolingDown)
        {
            timer = 0;
        }

        if (Input.GetMouseButtonDown(0))
        {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // A click counts only when the first thing the ray hits is this object, so a nearer
            // collider blocks it.
            if (Physics.Raycast(ray, out hit))
            {
                if(hit.transform.gameObject == this.gameObject)
                {
                    Click();
                }
            }
        }

    }

    public void CheckID()
    {

        // A patch with this ID is already registered, so this copy is destroyed before it restores
        // anything.
        if(FindObjectOfType<ResourceTracker>().savedResources.Find(x => x.ID == ID))
        {
            Destroy(gameObject);
            return;
        }

        if(FindObjectOfType<ResourceTracker>().loadedResources.Exists(x => x.ID == ID) && !loaded)
        {

            ResourceSave resourceToLoad = FindObjectOfType<ResourceTracker>().loadedResources.Find(x => x.ID == ID);
            TimeSpan timeSinceLastLogIn = DateTime.Now.Subtract(FindObjectOfType<ResourceTracker>().lastTime);

            currentClicks = resourceToLoad.clicks;
            timer = resourceToLoad.timer;
            print("Time since last login: " + (int)timeSinceLastLogIn.TotalSeconds + " seconds");

            // Time spent offline counts toward the cooldown: a saved timer of 20 plus 30 seconds
            // away gives 50, which leaves 10 seconds of a 60-second cooldown.
            if (timer != 0) //Stayed on the cool down timer
            {
                timer += (float)timeSinceLastLogIn.TotalSeconds;
                print("Patch " + ID + " timer is now set to :" + timer);
                coolingDown = true;
            }

            FindObjectOfType<ResourceTracker>().trackedResources.Add(this);

            if (!FindObjectOfType<ResourceTracker>().savedResources.Exists(x => x == this))
            {
                FindObjectOfType<ResourceTracker>().savedResources.Add(this);
            }
            // Removing the save entry stops it from being applied a second time.
            FindObjectOfType<ResourceTracker>().loadedResources.Remove(FindObjectOfType<ResourceTracker>().loadedResources.Find(x => x.ID == ID));

            if(timer == 0 && currentClicks == 0)
            {
                needToSave = false;
            }

            loaded = true;
        }
    }

    private void OnGUI()
    {

        if (coolingDown)
        {
            Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
            // GUI rects measure from the top-left and screen points from the bottom-left, hence
            // Screen.height minus y. The box shows the whole seconds left.
            GUI.Box(new Rect(new Vector2(pos.x - 15, Screen.height - pos.y + 10), new Vector2(30, 20)), ((int)(cooldown - timer)).ToString());
        }else if (needToSave)
        {

            Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
            GUI.Box(new Rect(new Vector2(pos.x - 15, Screen.height - pos.y + 10), new Vector2(30, 20)), (clicksForCooldown - currentClicks).ToString());
        }
    }

    private void Click()
    {

        if (!coolingDown)
        {

            // Range with int bounds excludes its maximum, so any listed type can be picked.
            FindObjectOfType<PlayerStats>().AddResource(resourcesGenerated[UnityEngine.Random.Range(0, resourcesGenerated.Count)], 1);

            GetComponent<ParticleSystem>().Emit(10);

            currentClicks++;
        }

        // With clicksForCooldown 5, the fifth click raises currentClicks to 5, which starts the
        // cooldown and resets the clicks to 0.
        if (currentClicks >= clicksForCooldown && !coolingDown)
        {

            //Cooldown and save
            currentClicks = 0;
            coolingDown = true;
            timer = 0;

            FindObjectOfType<ResourceTracker>().trackedResources.Add(this);

            if (!FindObjectOfType<ResourceTracker>().savedResources.Exists(x => x == this))
            {
                FindObjectOfType<ResourceTracker>().savedResources.Add(this);
            }
        }
    }
}
