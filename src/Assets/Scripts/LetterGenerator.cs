/*
 * Picks one of the 26 letters at random when the scene starts, spawns that letter's prefab from
 * Resources and gives the prefab's LetterTracer the tracing rules for that letter. Each letter has
 * a point count, a segment count, a false-segment count and two tables. The true-segment table
 * lists point pairs that light a numbered segment sprite when joined. The false-segment table
 * lists point pairs that wipe the drawing. GetSegments points trueSegments and falseSegments at
 * the chosen letter's tables, and Start then passes them with the counts through SetVectors.
 */
using UnityEngine;

public class LetterGenerator : MonoBehaviour {

    /// <summary>
    /// Index 0 to 25 of the chosen letter; it selects the entry in every count array, the table
    /// pair in GetSegments and the prefab name.
    /// </summary>
    int randomNumber;
    /// <summary>
    /// Maps the index to the letter used in the prefab name, so its order must match the tables,
    /// with A at 0 through Z at 25.
    /// </summary>
    char[] numberLetters;
    /// <summary>
    /// References to the chosen letter's tables, set by GetSegments; SetVectors stores these same
    /// array references in the tracer.
    /// </summary>
    Vector3[] trueSegments;
    Vector2[] falseSegments;

    /// <summary>
    /// Tracer component on the spawned prefab, which receives the counts and tables through
    /// SetVectors.
    /// </summary>
    LetterTracer script;

    /// <summary>
    /// Points per letter, indexed like numberLetters; the tracer sizes its point array with it and
    /// fills it from objects tagged LetterPoint whose ID runs from 1 to this count, so it must
    /// match the prefab's point objects.
    /// </summary>
    int[] numOfPoints = {
        5, 7, 6, 6, 6, 5,8,6, 6, 6, 5, 4, 5, 4, 6,5, 8, 6, 6, 5,6, 5, 5,5,5, 4
    };

    /// <summary>
    /// Segments per letter; the tracer scans exactly this many trueSegments entries and sizes its
    /// segment sprite array with it, so it must not exceed the letter's trueSegments length, and
    /// every z in that table must stay below it.
    /// </summary>
    int[] numOfSegments = {
        5, 8, 5, 6, 5, 4,7,5, 5, 5, 4, 3, 4, 3, 6,5, 8, 6, 5, 4,5, 4, 4,4,4, 3
    };

    /// <summary>
    /// How many leading entries of the letter's falseSegments the tracer checks; any entries past
    /// this count are never tested.
    /// </summary>
    int[] numOfFalseSegments = {
        1, 1, 1, 1, 2, 1,3,2, 2, 1, 1, 1, 2, 1, 3,1, 1, 2, 1, 1,1, 1, 2,1,1, 1
    };
    
    /// <summary>
    /// Each entry is (lower point, higher point, segment sprite index), all zero-based. The tracer
    /// passes the smaller point index first, so x must be below y for the pair to match in either
    /// drag direction. Here dragging between points 1 and 3, either way, lights sprite 4.
    /// </summary>
    Vector3[] trueSegmentsA = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3),
        new Vector3(1,3,4)
    };
    /// <summary>
    /// Each entry is (lower point, higher point); joining these two points hides every lit segment
    /// and clears progress. Here going straight from point 0 to point 4 wipes the letter.
    /// </summary>
    Vector2[] falseSegmentsA = {
        new Vector2(0,4)
    };

    /// <summary>
    /// Joining points 0 and 6 lights sprite 7, the last of the eight counted for this letter.
    /// </summary>
    Vector3[] trueSegmentsB = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3),
        new Vector3(1,4,4),
        new Vector3(1,5,5),
        new Vector3(5,6,6),
        new Vector3(0,6,7)
    };
    Vector2[] falseSegmentsB = {
        new Vector2(4,5)
    };

    Vector3[] trueSegmentsC = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3),
        new Vector3(4,5,4)
    };
    Vector2[] falseSegmentsC = {
        new Vector2(0,5)
    };

    Vector3[] trueSegmentsD = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3),
        new Vector3(4,5,4),
        new Vector3(0,5,5)
    };
    Vector2[] falseSegmentsD = {
        new Vector2(2,5)
    };

    Vector3[] trueSegmentsE = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(1,4,3),
        new Vector3(0,5,4)
    };
    Vector2[] falseSegmentsE = {
        new Vector2(4,5),
        new Vector2(3,4)
    };

    Vector3[] trueSegmentsF = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(1,4,3)
    };
    Vector2[] falseSegmentsF = {
        new Vector2(3,4)
    };

    Vector3[] trueSegmentsG = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3),
        new Vector3(4,5,4),
        new Vector3(5,6,5),
        new Vector3(6,7,6)
    };
    /// <summary>
    /// Three shortcuts back to point 0 reset the drawing, and numOfFalseSegments gives 3 for this
    /// letter, so all three are checked.
    /// </summary>
    Vector2[] falseSegmentsG = {
        new Vector2(0,7),
        new Vector2(0,6),
        new Vector2(0,5)
    };

    Vector3[] trueSegmentsH = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(1,4,2),
        new Vector3(3,4,3),
        new Vector3(4,5,4)
    };
    Vector2[] falseSegmentsH = {
        new Vector2(0,5),
        new Vector2(2,3)
    };

    /// <summary>
    /// Same point pairs and sprite numbers as the H tables.
    /// </summary>
    Vector3[] trueSegmentsI = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(1,4,2),
        new Vector3(3,4,3),
        new Vector3(4,5,4)
    };
    Vector2[] falseSegmentsI = {  // These are useless but I need them for the number calculation
        new Vector2(0,5),
        new Vector2(2,3)
    };

    Vector3[] trueSegmentsJ = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3),
        new Vector3(1,5,4)
    };
    Vector2[] falseSegmentsJ = {
        new Vector2(2,4)
    };

    /// <summary>
    /// The z values need not follow entry order: joining points 1 and 3 lights sprite 3, while
    /// joining 1 and 4 lights sprite 2.
    /// </summary>
    Vector3[] trueSegmentsK = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(1,3,3),
        new Vector3(1,4,2)
    };
    Vector2[] falseSegmentsK = {
        new Vector2(3,4)
    };

    Vector3[] trueSegmentsL = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2)
    };
    Vector2[] falseSegmentsL = {
        new Vector2(0,3)
    };

    Vector3[] trueSegmentsM = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3)
    };
    Vector2[] falseSegmentsM = {
        new Vector2(0,4),
        new Vector2(1,3)
    };

    Vector3[] trueSegmentsN = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2)
    };
    Vector2[] falseSegmentsN = {
        new Vector2(0,3)
    };

    Vector3[] trueSegmentsO = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3),
        new Vector3(4,5,4),
        new Vector3(0,5,5)
    };
    /// <summary>
    /// Three cross-chords of the ring, 0 to 3, 1 to 4 and 2 to 5, reset the drawing; the count for
    /// this letter is 3, so each is checked.
    /// </summary>
    Vector2[] falseSegmentsO = {
        new Vector2(0,3),
        new Vector2(1,4),
        new Vector2(2,5)
    };

    Vector3[] trueSegmentsP = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3),
        new Vector3(1,4,4)
    };
    Vector2[] falseSegmentsP = {
        new Vector2(0,4)
    };

    Vector3[] trueSegmentsQ = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3),
        new Vector3(4,5,4),
        new Vector3(5,6,5),
        new Vector3(5,7,6),
        new Vector3(0,5,7)
    };
    Vector2[] falseSegmentsQ = {
        new Vector2(1,6),
        new Vector2(2,6),
        new Vector2(2,5)
    };

    Vector3[] trueSegmentsR = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3),
        new Vector3(1,4,4),
        new Vector3(1,5,5)
    };
    Vector2[] falseSegmentsR = {
        new Vector2(0,5),
        new Vector2(4,5)
    };

    Vector3[] trueSegmentsS = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3),
        new Vector3(4,5,4)
    };
    Vector2[] falseSegmentsS = {
        new Vector2(0,5),
    };

    Vector3[] trueSegmentsT = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(1,4,3)
    };
    Vector2[] falseSegmentsT = {
        new Vector2(0,4),
    };

    Vector3[] trueSegmentsU = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3),
        new Vector3(4,5,4)
    };
    Vector2[] falseSegmentsU = {
        new Vector2(0,5),
    };
    
    Vector3[] trueSegmentsV = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3)
    };
    Vector2[] falseSegmentsV = {
        new Vector2(0,4),
    };

    Vector3[] trueSegmentsW = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(3,4,3)
    };
    Vector2[] falseSegmentsW = {
        new Vector2(0,4),
        new Vector2(1,3)
    };

    Vector3[] trueSegmentsX = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(1,3,3),
        new Vector3(1,4,2)
    }; 
    Vector2[] falseSegmentsX = {
        new Vector2(2,4)
    };

    Vector3[] trueSegmentsY = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
        new Vector3(1,4,3)
    }; 
    Vector2[] falseSegmentsY = {
        new Vector2(0,4)
    };

    Vector3[] trueSegmentsZ = {
        new Vector3(0,1,0),
        new Vector3(1,2,1),
        new Vector3(2,3,2),
    }; 
    Vector2[] falseSegmentsZ = {
        new Vector2(0,3)
    };

	// Use this for initialization
	void Start() {
        // The integer overload of Random.Range excludes its upper bound, so this gives 0 to 25,
        // one value per letter.
        randomNumber = Random.Range(0, 26);
        // Must run before SetVectors below, because it fills the trueSegments and falseSegments
        // fields passed there.
        GetSegments(randomNumber);

        numberLetters = new char[] {
            'A','B','C','D','E','F','G','H','I','J','K','L','M',
            'N','O','P','Q','R','S','T','U','V','W','X','Y','Z'
        };

        // Loads the prefab named Letter plus the chosen letter, for example LetterB for index 1,
        // and spawns a copy of it.
        GameObject Temp = (GameObject)Instantiate(Resources.Load("Letter" + numberLetters[randomNumber]));
        script = Temp.GetComponent<LetterTracer>();
        // The tracer does nothing in Update until this call marks it ready; only then does it
        // build its arrays and find its tagged points and segments.
        script.SetVectors(numOfPoints[randomNumber], numOfSegments[randomNumber], numOfFalseSegments[randomNumber], trueSegments, falseSegments);
	}

    /// <summary>
    /// Chooses the table pair by letter index; an index outside 0 to 25 leaves both fields as they
    /// were, which is null before the first call.
    /// </summary>
    void GetSegments(int index) {
        if (index == 0) {
            trueSegments = trueSegmentsA; falseSegments = falseSegmentsA;
        } else if (index == 1) { 
            trueSegments = trueSegmentsB; falseSegments = falseSegmentsB;
        } else if (index == 2) { 
            trueSegments = trueSegmentsC; falseSegments = falseSegmentsC;
        } else if (index == 3) { 
            trueSegments = trueSegmentsD; falseSegments = falseSegmentsD;
        } else if (index == 4) { 
            trueSegments = trueSegmentsE; falseSegments = falseSegmentsE;
        } else if (index == 5) { 
            trueSegments = trueSegmentsF; falseSegments = falseSegmentsF;
        } else if (index == 6) { 
            trueSegments = trueSegmentsG; falseSegments = falseSegmentsG;
        } else if (index == 7) { 
            trueSegments = trueSegmentsH; falseSegments = falseSegmentsH;
        } else if (index == 8) { 
            trueSegments = trueSegmentsI; falseSegments = falseSegmentsI;
        } else if (index == 9) { 
            trueSegments = trueSegmentsJ; falseSegments = falseSegmentsJ;
        } else if (index == 10) { 
            trueSegments = trueSegmentsK; falseSegments = falseSegmentsK;
        } else if (index == 11) { 
            trueSegments = trueSegmentsL; falseSegments = falseSegmentsL;
        } else if (index == 12) { 
            trueSegments = trueSegmentsM; falseSegments = falseSegmentsM;
        } else if (index == 13) { 
            trueSegments = trueSegmentsN; falseSegments = falseSegmentsN;
        } else if (index == 14) { 
            trueSegments = trueSegmentsO; falseSegments = falseSegmentsO;
        } else if (index == 15) { 
            trueSegments = trueSegmentsP; falseSegments = falseSegmentsP;
        } else if (index == 16) { 
            trueSegments = trueSegmentsQ; falseSegments = falseSegmentsQ;
        } else if (index == 17) { 
            trueSegments = trueSegmentsR; falseSegments = falseSegmentsR;
        } else if (index == 18) { 
            trueSegments = trueSegmentsS; falseSegments = falseSegmentsS;
        } else if (index == 19) { 
            trueSegments = trueSegmentsT; falseSegments = falseSegmentsT;
        } else if (index == 20) { 
            trueSegments = trueSegmentsU; falseSegments = falseSegmentsU;
        } else if (index == 21) { 
            trueSegments = trueSegmentsV; falseSegments = falseSegmentsV;
        } else if (index == 22) { 
            trueSegments = trueSegmentsW; falseSegments = falseSegmentsW;
        } else if (index == 23) { 
            trueSegments = trueSegmentsX; falseSegments = falseSegmentsX;
        } else if (index == 24) { 
            trueSegments = trueSegmentsY; falseSegments = falseSegmentsY;
        } else if (index == 25) { 
            trueSegments = trueSegmentsZ; falseSegments = falseSegmentsZ;
        }
    }

    // Update is called once per frame
    void Update() {

    }
}
