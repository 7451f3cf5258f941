using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Alternates between a disperse and a gather countdown. stateCounter counts puffins that have
/// reported through IncreaseStateCounter. After each switch the next countdown waits until
/// stateCounter reaches puffinCounter.
/// </summary>
public class PuffinManager : MonoBehaviour
{
    //delegates used in order to send out related messages to the home way points and the non home way points
    public delegate void gatherDelegate(GameObject wayPoint);
    public delegate void disperseDelegate();
    public delegate void recalculateDelegate(string name);

    //events to initialize the deletgates
    public event gatherDelegate gather;
    public event disperseDelegate disperse;
    public event recalculateDelegate recalculate;

    //enumerator for the two states
    public enum State {GatheringTimer, DisperseTimer};

    //customizable times for the two states as well as the individual timers
    private float gatherTimer, disperseTimer;
    public float gatherTime, disperseTime;

    //list of puffin's home way points and a list of puffins in general
    public List<GameObject> puffinWayPoints;
    /// <summary>
    /// Copy of puffinWayPoints from which home points are removed as they are handed out, so each
    /// goes to one puffin until OpenWaypoint returns it. Calling GetHomeWayPoint while this is
    /// empty throws.
    /// </summary>
    private List<GameObject> chosePoints;
    private List<PuffinAnimation> puffins;

    //singleton instance reference
    public static PuffinManager instance;
    //current state of the puffin manager
    private State myState;

    //what the gathering position is
    private Vector3 gatheringPos;

    //checks to see if a certain piece of logic should be done
    private bool go;

    //total number of puffins at a certain point
    private int puffinCounter;
    //counter to keep track of the amount of puffins in the state at a certain point
    private int stateCounter;
    //counter to determine what position in the cirlce to use for placement of the puffins
    private int placementCounter;
    //random index for the puffin waypoints
    private int index;

    void Awake()
    {
        //set the instance to this instance if there isnt one
        if (instance == null)
        {
            instance = this;
        }
        //destroy this object if there is already on in the game
        else if (instance != null)
        {
            Destroy(this);
        }

        //create a new list of puffins
        puffins = new List<PuffinAnimation>();
        //assign it as so in order to manipulate the list more easily
        chosePoints = new List<GameObject>(puffinWayPoints);

        //set its initial state to dispersetimer
        myState = State.DisperseTimer;

        //set it so it can do it's logic at initialization
        go = true;
        //assign the countdowns to the proper values
        gatherTimer = gatherTime;
        disperseTimer = disperseTime;
        //set the placement and state counters depending on the starting state (which are differing things)
        placementCounter = 0;
        // go starts true, so the first dispersal countdown runs without waiting on any puffin.
        stateCounter = puffinWayPoints.Count;
        //set the total amount of puffins to 0 at initialization
        puffinCounter = 0;
        //the gathering position has nothing as it is on dispersal to start
        gatheringPos = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        //switch statement containing both possible states
        switch(myState)
        {
            //need actions ready for both states depending on the state
            case State.GatheringTimer:
                GatherTimerUpdate();
                break;
            case State.DisperseTimer:
                DisperseTimerUpdate();
                break;
        }
    }

    //function for the gather timer
    private void GatherTimerUpdate()
    {
        //check to see if it can do the logic that is necessary
        //if not then check to see if the state counter var is less than the puffin counter variable, if so just stop executing the function
        //otherwise set it to true and let it go on
        if(!go)
        {
            // With no puffins counted, 0 < 0 is false and the countdown resumes at once.
            if(stateCounter < puffinCounter)
            {
                return;
            }
            go = true;
        }

        //if it can go
        if(go)
        {
            //decrement the timer
            gatherTimer -= Time.deltaTime;

            //if the timer is equal to or less than 0
            if (gatherTimer <= 0.0f)
            {
                //set this to false in order to stop executing the code in the function
                go = false;
                //reset the state counter to 0
                stateCounter = 0;
                //reset the disperse timer
                disperseTimer = disperseTime;
                //set the state to disperse
                myState = State.DisperseTimer;
                //set the gathering position to the origin because it is dispersed (as no matter how well I could have made the gather 
                //state, the puffins kind of bunch up)
                gatheringPos = Vector3.zero;

                //send a message that the puffins should disperse
                if (disperse != null)
                {
                    disperse();
                }
            }
        }
    }

    //function for the disperse timer
    private void DisperseTimerUpdate()
    {
        //checks to see if it can do the done code
        //if not then check to see if the state counter var is less than the puffin counter variable, if so just stop executing the function
        //otherwise set it to true and let it go on
        if (!go)
        {
            if (stateCounter < puffinCounter)
            {
                return;
            }
            go = true;
        }

        //if it can go
        if (go)
        {
            //decrement the timer
            disperseTimer -= Time.deltaTime;

            //if the timer is equal to or less than 0
            if (disperseTimer <= 0.0f)
            {
                //set this to false in order to stop executing the code in the function
                go = false;
                //reset the gather timer
                gatherTimer = gatherTime;
                //set the state to gathering
                myState = State.GatheringTimer;
                //grab a random index to send to the game objct
                index = Random.Range(0, puffinWayPoints.Count);
                //reset the placement counter to stop weirdness
                placementCounter = 0;
                //reset the state counter to 0
                stateCounter = 0;
                //grab the total amount of puffins
                puffinCounter = puffins.Count;

                //send a message to gather tothe game object that is at the specified index
                if (gather != null)
                {
                    // Handlers run before gatheringPos is updated, so a GetHomeWayPoint call made
                    // inside them still compares against the old position.
                    gather(puffinWayPoints[index]);
                }
                //set the gathering position to the position of the game object at the index
                gatheringPos = puffinWayPoints[index].transform.position;
            }
        }

    }

    //function to keep track of a puffin's script
    public void GetReference(PuffinAnimation puffinScript)
    {
        //add the puffin to the list
        puffins.Add(puffinScript);
    }

    //function to get a random home way point as well as the position
    public GameObject GetHomeWayPoint(out Vector3 SpawnPos)
    {
        //grab a random index
        int index = Random.Range(0, chosePoints.Count);

        //grab a game object away fromt he indexerd list
        GameObject wayPoint = chosePoints[index];

        //assign the transform position to the out var
        SpawnPos = wayPoint.transform.position;
        //if the transform position of the game object and the gathering position are equal then choose a new gameobject to start at
        if (wayPoint.transform.position == gatheringPos)
        {
            // The chosen home is still reserved and returned; only the spawn position moves to
            // another waypoint, which may already be another puffin's home. This needs at least
            // two waypoints.
            List<GameObject> set = new List<GameObject>(puffinWayPoints);
            set.Remove(wayPoint);

            int index2 = Random.Range(0, set.Count);

            SpawnPos = set[index2].transform.position;
        }

        //remove the way point from the list
        chosePoints.RemoveAt(index);

        //return the way point
        return wayPoint;
    }

    //function to get an angle depending on the total amount of puffins there are and the state counter
    public float GetAngle()
    {
        //grabs the 360 degrees divided by the total amount of puffins and multiplied by the incremented placement counter
        return 360f / puffinCounter * placementCounter++;
    }

    //remove a reference from the list in the more rare case that a puffin dies
    //cab have more tactile knowledge about the situation because of the way the class is typed
    public void RemovePuffin(string name)
    {
        //loop through the list of puffins
        for (int i = 0; i < puffins.Count; i++)
        {
            //grab a string depending on the name of the object
            string puffName = puffins[i].gameObject.GetComponent<Enemy>().getName();

            //if the name of the element in the list is equal to the name parameter
            if (puffName == name)
            {
                //lower the state counter only if it arrived sucesfully to suit for the recalculation logic
                if(puffins[i].myState == PuffinAnimation.State2.Gathered || puffins[i].myState == PuffinAnimation.State2.Move)
                {
                    // Only puffins that had already reported (Gathered or Move) take back their
                    // count, so only counts that were added are removed.
                    stateCounter--;
                }
                //remove from the list
                puffins.RemoveAt(i);
                //start total amount of puffins recalculation
                DecrementPuffinCounter(name);
                //to stop rest of execution of function
                return;
            }
        }
    }

    //function to increment the state counter
    public void IncreaseStateCounter()
    {
        // Each call moves the gate in the timer updates toward puffinCounter.
        stateCounter++;
    }

    //function to put a dead puffin's home waypoint back into the list
    public void OpenWaypoint(GameObject openWay)
    {
        // Adding a waypoint that is already in the list lets it be handed out twice.
        chosePoints.Add(openWay);
    }

    //function to handle decrementing of the total amount of puffins
    void DecrementPuffinCounter(string name)
    {
        //check to see if the puffin counter is greater than 0
        if (puffinCounter > 0)
        {
            //decrement the puffin cunter
            puffinCounter--;

            //check to see if it is in the gathering state
            if(myState.Equals(State.GatheringTimer))
            { 
                //reset both counters to start fresh like in the beginning
                stateCounter = 0;
                // Survivors report and take angles again from zero for the smaller count, so four
                // puffins at 90° steps become three at 120°. Outside gathering only puffinCounter
                // drops.
                placementCounter = 0;

                //send a message that the puffins should recalculate with the given name, in order to not recalculate on the puffin that is now dead
                recalculate(name);
            }
        }
    }
}
