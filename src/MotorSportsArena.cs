/*
 * Builds a motorsports course from prefab track pieces loaded from Resources and laid side by side
 * along x, each starting where the previous sprite ends. Init loads every piece folder, filters
 * the lists for the current levelId, then either places customPieces in order or builds a random
 * course of trackLength pieces between a start piece and an end piece. previousPosition,
 * totalPieceWidth and loadedPieces are the shared state that every placement method advances. In
 * infinite mode CheckIfWeNeedANewPiece is called with the leading car to append pieces ahead and
 * destroy pieces far behind, and the summed width sizes the background.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MotorSportsArena : MonoBehaviour {
    /// <summary>
    /// Selects the filter in RemoveWrongLevelPieces and the special cases in Init; the default 0
    /// reaches the filter's default branch, which logs an error and keeps every piece.
    /// </summary>
    public int levelId = 0;

    public GameObject foregroundClouds;

    /// <summary>
    /// When this holds any entries, Init places exactly these pieces in order instead of generating
    /// a course.
    /// </summary>
    public GameObject[] customPieces;

    /// <summary>
    /// Assigned from outside; it must be set before Init, which reads its
    /// ArenaBackgroundMotorsports component.
    /// </summary>
    [HideInInspector]
    public ArenaBackground bg;

    /// <summary>
    /// Cached on the first CreateNextPiece call as the background's third child, then moved to each
    /// new infinite piece.
    /// </summary>
    Transform bgSky;
    string path = "Motorsports/LevelPieces/";
    string pathFlat = "Motorsports/LevelPieces/Flat/";
    string pathRoofStart = "Motorsports/LevelPieces/RoofStart/";
    string pathRoofContinue = "Motorsports/LevelPieces/RoofContinue/";
    string pathRoofEnd = "Motorsports/LevelPieces/RoofEnd/";
    string pathRoofStartAndEnd = "Motorsports/LevelPieces/RoofStartAndEnd/";
    string pathPiecesInfinite = "Motorsports/LevelPieces/Infinite/";
    string pathPiecesSpecial = "Motorsports/LevelPieces/Specials/";
    string pathPiecesStart = "Motorsports/LevelPieces/Starts/";
    string pathPiecesEnd = "Motorsports/LevelPieces/Ends/";
    /// <summary>
    /// Piece lists filled by Init; after filtering each holds only pieces allowed for levelId.
    /// </summary>
    List<GameObject> piecesFlat;
    List<GameObject> piecesRoofStart;
    List<GameObject> piecesRoofContinue;
    List<GameObject> piecesRoofEnd;
    List<GameObject> piecesRoofStartAndEnd;
    List<GameObject> piecesInfinite;
    List<GameObject> piecesSpecials;
    List<GameObject> piecesStart;
    List<GameObject> piecesEnd;
    /// <summary>
    /// Every piece placed so far, in order along x; the last entry is where the next piece
    /// attaches, and in infinite mode the first is the next one removed.
    /// </summary>
    List<GameObject> loadedPieces;
    /// <summary>
    /// Type of the last generated piece: 1 selects piecesFlat, 2 piecesRoofStart, 3
    /// piecesRoofContinue, 4 piecesRoofEnd and 5 piecesRoofStartAndEnd.
    /// </summary>
    int currentPieceType = 3;
    public int trackLength = 10;
    /// <summary>
    /// Running width that the background is sized to.
    /// </summary>
    float totalPieceWidth = 0;

    /// <summary>
    /// Set false at the start of Init and true once the background has been sized.
    /// </summary>
    bool bgCreated = false;

    public bool isInfinite = false;


    /// <summary>
    /// Nothing is built here; the course exists only after Init is called.
    /// </summary>
    void Start() {
    }

    /// <summary>
    /// Reloads and refilters every list on each call, so a call reflects the current levelId,
    /// isInfinite and customPieces.
    /// </summary>
    public void Init() {
        // Counts flat pieces until the next special on level 135; starting at 0 makes the first
        // flat piece the special.
        int countUntilNextSpecial = 0;
        bgCreated = false;
        piecesFlat = new List<GameObject>(Resources.LoadAll<GameObject>(pathFlat));
        piecesRoofStart = new List<GameObject>(Resources.LoadAll<GameObject>(pathRoofStart));
        piecesRoofContinue = new List<GameObject>(Resources.LoadAll<GameObject>(pathRoofContinue));
        piecesRoofEnd = new List<GameObject>(Resources.LoadAll<GameObject>(pathRoofEnd));
        piecesRoofStartAndEnd = new List<GameObject>(Resources.LoadAll<GameObject>(pathRoofStartAndEnd));
        piecesInfinite = new List<GameObject>(Resources.LoadAll<GameObject>(pathPiecesInfinite));
        piecesSpecials = new List<GameObject>(Resources.LoadAll<GameObject>(pathPiecesSpecial));
        piecesStart = new List<GameObject>(Resources.LoadAll<GameObject>(pathPiecesStart));
        piecesEnd = new List<GameObject>(Resources.LoadAll<GameObject>(pathPiecesEnd));

        RemoveWrongLevelPieces(piecesFlat);
        RemoveWrongLevelPieces(piecesRoofStart);
        RemoveWrongLevelPieces(piecesRoofContinue);
        RemoveWrongLevelPieces(piecesRoofEnd);
        RemoveWrongLevelPieces(piecesRoofStartAndEnd);
        RemoveWrongLevelPieces(piecesInfinite);
        RemoveWrongLevelPieces(piecesSpecials);
        RemoveWrongLevelPieces(piecesStart);
        RemoveWrongLevelPieces(piecesEnd);
        loadedPieces = new List<GameObject>();

        if (customPieces != null && customPieces.Length > 0) {
            CreateLevelSpecificPieces();

        } else {
            if (!isInfinite) {
                // The random course needs at least one start and one end piece left after
                // filtering, since index 0 is used for both.
                GameObject temp = Instantiate(piecesStart[0]);
                SpriteRenderer render = temp.GetComponent<SpriteRenderer>();
                if (render == null) {
                    render = temp.GetComponentInChildren<SpriteRenderer>();
                }
                // The width is the world-space x size of the piece's own SpriteRenderer, or of the
                // first one among its children.
                float pieceWidth = render.bounds.size.x;
                totalPieceWidth = pieceWidth;
                temp.transform.position = new Vector3(previousPosition.x, previousPosition.y, previousPosition.z);
                loadedPieces.Add(temp);


                // Starting at type 3 means the first piece after the start is drawn from types 3
                // to 5.
                currentPieceType = 3;
                for (int i = 0; i < trackLength; i++) {
                    bool foundExit = false;
                    int nextPiece = -1;
                    // Retry budget: each pick whose list is empty lowers it by one, and once it
                    // reaches 0 the pick is checked against the flat list instead.
                    int a = 500;
                    while (!foundExit) {
                        foundExit = true;
                        a--;

                        // Pressing Space leaves the retry loop and keeps the previous
                        // currentPieceType.
                        if (Input.GetKeyDown(KeyCode.Space)) {
                            break;
                        }

                        //Checks current piece and randomly chooses a next one that will make the current type work
                        if (currentPieceType == 1) {
                            // Random.Range with ints excludes its upper bound: after type 1 comes
                            // 1 or 2, after 2, 3 or 5 comes 3, 4 or 5, and after 4 always 1. For
                            // example 1, 2, 3, 3, 4, 1 is a possible run.
                            nextPiece = Random.Range(1, 3);
                        } else if (currentPieceType == 2) {
                            nextPiece = Random.Range(3, 6);
                        } else if (currentPieceType == 3) {
                            nextPiece = Random.Range(3, 6);
                        } else if (currentPieceType == 4) {
                            nextPiece = 1;
                        } else if (currentPieceType == 5) {
                            nextPiece = Random.Range(3, 6);
                        }

                        if (nextPiece == 1 || a <= 0) {
                            nextPiece = 1;
                            if (piecesFlat.Count <= 0) {
                                foundExit = false;
                            }
                        } else if (nextPiece == 2) {
                            if (piecesRoofStart.Count <= 0) {
                                foundExit = false;
                            }
                        } else if (nextPiece == 3) {
                            if (piecesRoofContinue.Count <= 0) {
                                foundExit = false;
                            }
                        } else if (nextPiece == 4) {
                            if (piecesRoofEnd.Count <= 0) {
                                foundExit = false;
                            }
                        } else if (nextPiece == 5) {
                            if (piecesRoofStartAndEnd.Count <= 0) {
                                foundExit = false;
                            }
                        } else {
                            foundExit = true;
                            Debug.LogError("Unsupported piece!");
                        }

                        if (foundExit) {
                            currentPieceType = nextPiece;
                        }
                    }

                    GameObject nextPieceToBeCreated = null;

                    GameObject temppiece = null;
                    if (currentPieceType == 1) {
                        // Levels 132, 135 and 137 override the random flat pick; they index or
                        // search the filtered lists, so those must still hold the pieces used.
                        nextPieceToBeCreated = piecesFlat[Random.Range(0, piecesFlat.Count)];
                        if (levelId == 132) {
                            // Level 132: of the 11 values of r, 0 to 2 force piecesFlat[1], 4
                            // forces piecesFlat[0], and 3 and 5 to 10 keep the random pick.
                            int r = Random.Range(0, 11);
                            if (r < 3) {
                                nextPieceToBeCreated = piecesFlat[1];
                            } else if (r == 4) {
                                nextPieceToBeCreated = piecesFlat[0];
                            }
                        }
                        if (levelId == 135) {
                            // A special comes every 21st flat piece: after placing one the counter
                            // is set to 20 and must count down through 20 ordinary flat pieces
                            // first.
                            if (countUntilNextSpecial <= 0) {
                                nextPieceToBeCreated = piecesSpecials[0];
                                countUntilNextSpecial = 20;
                            } else {
                                countUntilNextSpecial--;
                            }
                        }
                        if (levelId == 137) {
                            // Level 137: r of 0 to 2 picks the piece named Piece10, 3 picks
                            // Piece9, 4 picks Piece11, and 5 to 14 keep the random pick; Find
                            // returns null when the name is absent after filtering.
                            int r = Random.Range(0, 15);
                            if (r < 3) {
                                nextPieceToBeCreated = piecesFlat.Find(obj => { if (obj.name == "Piece10") { return true; } return false; });
                            } else if (r == 3) {
                                nextPieceToBeCreated = piecesFlat.Find(obj => { if (obj.name == "Piece9") { return true; } return false; });
                            } else if (r == 4) {
                                nextPieceToBeCreated = piecesFlat.Find(obj => { if (obj.name == "Piece11") { return true; } return false; });
                            }
                        }

                    } else if (currentPieceType == 2) {
                        nextPieceToBeCreated = piecesRoofStart[Random.Range(0, piecesRoofStart.Count)];
                    } else if (currentPieceType == 3) {
                        nextPieceToBeCreated = piecesRoofContinue[Random.Range(0, piecesRoofContinue.Count)];
                    } else if (currentPieceType == 4) {
                        nextPieceToBeCreated = piecesRoofEnd[Random.Range(0, piecesRoofEnd.Count)];
                    } else if (currentPieceType == 5) {
                        nextPieceToBeCreated = piecesRoofStartAndEnd[Random.Range(0, piecesRoofStartAndEnd.Count)];
                    } else {
                        Debug.LogError("Unsupported piece!");
                    }

                    if (nextPieceToBeCreated != null) {
                        temppiece = Instantiate(nextPieceToBeCreated);
                    }
                    // pieceWidth still holds the previous piece's width here and is updated just
                    // below. Example: a 100-wide start at x 0 puts this piece at x 100; if this
                    // piece is 120 wide, the next one goes at x 220.
                    temppiece.transform.position = new Vector3(previousPosition.x + pieceWidth, previousPosition.y, previousPosition.z);

                    render = temppiece.GetComponent<SpriteRenderer>();
                    if (render == null) {
                        render = temppiece.GetComponentInChildren<SpriteRenderer>();
                    }
                    pieceWidth = render.bounds.size.x;
                    // The running total covers the start piece and every generated piece.
                    totalPieceWidth += pieceWidth;

                    previousPosition = temppiece.transform.position;
                    loadedPieces.Add(temppiece);
                }

                // The end piece joins right after the last generated piece; its width is not added
                // to totalPieceWidth.
                GameObject lastPiece = Instantiate(piecesEnd[0]);
                lastPiece.transform.position = new Vector3(previousPosition.x + pieceWidth, previousPosition.y, previousPosition.z);
                loadedPieces.Add(lastPiece);
            } else {
                // In infinite mode without custom pieces nothing is placed here; pieces then come
                // from CheckIfWeNeedANewPiece.
                CreateLevelSpecificPieces();
            }
        }
        for (int i = 0; i < loadedPieces.Count; i++) {
            // Passing true keeps each piece's world position while it becomes a child of the
            // arena.
            loadedPieces[i].transform.SetParent(this.transform, true);
        }

        bg.GetComponent<ArenaBackgroundMotorsports>().SetBackgroundWidth(totalPieceWidth);
        // foregroundClouds is assigned before InitForegroundClouds is called.
        bg.GetComponent<ArenaBackgroundMotorsports>().foregroundClouds = foregroundClouds;
        bg.GetComponent<ArenaBackgroundMotorsports>().InitForegroundClouds();
        bgCreated = true;

        // Levels 320 and 321 use a static background.
        if ((levelId == 320 || levelId == 321)) {
            bg.GetComponent<ArenaBackgroundMotorsports>().SetAsStatic();


        }
    }

    /// <summary>
    /// Destroys the placed pieces; entries already destroyed compare equal to null in Unity and are
    /// skipped.
    /// </summary>
    private void OnDestroy() {
        for (int i = 0; i < loadedPieces.Count; i++) {
            if (loadedPieces[i] != null) {
                Destroy(loadedPieces[i]);
            }
        }
        loadedPieces.Clear();
    }

    /// <summary>
    /// Infinite-mode append: a random piece from piecesInfinite goes right after the last loaded
    /// piece, using that piece's width. It reads loadedPieces directly and leaves previousPosition
    /// unchanged.
    /// </summary>
    void CreateNextPiece() {
        if (bgSky == null) {
            bgSky = bg.transform.GetChild(2);
        }

        GameObject next = piecesInfinite[Random.Range(0, piecesInfinite.Count)];
        next = Instantiate(next);

        SpriteRenderer render = loadedPieces[loadedPieces.Count-1].GetComponent<SpriteRenderer>();
        if(render == null) {
            render = loadedPieces[loadedPieces.Count - 1].GetComponentInChildren<SpriteRenderer>();
        }
        float pieceWidth = render.bounds.size.x;
        next.transform.position = new Vector3(loadedPieces[loadedPieces.Count - 1].transform.position.x + pieceWidth, loadedPieces[loadedPieces.Count - 1].transform.position.y, loadedPieces[loadedPieces.Count - 1].transform.position.z);

        // Adds the width of the piece it attached to, not the width of the new one.
        totalPieceWidth += pieceWidth;


        // The sky takes the new piece's x and y and keeps its own z, so it stays with the front of
        // the course.
        Vector3 tempVec = bgSky.position;
        tempVec.x = next.transform.position.x;
        tempVec.y = next.transform.position.y;
        bgSky.position = tempVec;

        next.transform.SetParent(this.transform, true);
        loadedPieces.Add(next);
    }

    /// <summary>
    /// Places one given prefab after the last loaded piece, or at previousPosition when none is
    /// loaded, then records its position as the new previousPosition so calls chain in order.
    /// </summary>
    void CreateNextPiece(GameObject piece) {
        piece = Instantiate(piece);

        SpriteRenderer render = null;
        //Position
        if (loadedPieces.Count > 0) {

            render = loadedPieces[loadedPieces.Count - 1].GetComponent<SpriteRenderer>();
            if (render == null) {
                render = loadedPieces[loadedPieces.Count - 1].GetComponentInChildren<SpriteRenderer>();
            }
            // Relies on previousPosition being the last loaded piece's position, which the end of
            // this method keeps true.
            piece.transform.position = new Vector3(previousPosition.x + render.bounds.size.x, previousPosition.y, previousPosition.z);
        } else {
            piece.transform.position = new Vector3(previousPosition.x, previousPosition.y, previousPosition.z);
        }

        render = piece.GetComponent<SpriteRenderer>();
        if (render == null) {
            render = piece.GetComponentInChildren<SpriteRenderer>();
        }
        float pieceWidth = render.bounds.size.x;

        totalPieceWidth += pieceWidth;

        previousPosition = piece.transform.position;

        loadedPieces.Add(piece);
    }

    /// <summary>
    /// Does nothing unless isInfinite, and places a first infinite piece when none is loaded. At
    /// most one piece is added and one removed per call.
    /// </summary>
    public void CheckIfWeNeedANewPiece(Transform furthestCar) {
        if (isInfinite) {
            if (loadedPieces.Count == 0) {
                CreateNextPiece(piecesInfinite[Random.Range(0, piecesInfinite.Count)]);
                loadedPieces[0].transform.SetParent(this.transform, true);
            }
            SpriteRenderer render = loadedPieces[loadedPieces.Count - 1].GetComponent<SpriteRenderer>();
            if (render == null) {
                render = loadedPieces[loadedPieces.Count - 1].GetComponentInChildren<SpriteRenderer>();
            }
            // Appends when the point 500 units ahead of the car passes the last piece's right
            // edge: a piece at x 1000 that is 400 wide ends at 1400, so a car at x 950 triggers it
            // since 1450 > 1400.
            if (furthestCar.position.x + 500 > loadedPieces[loadedPieces.Count - 1].transform.position.x + render.bounds.size.x) {
                CreateNextPiece();
            }
            // Removes the oldest piece once the car is more than 1500 units past its x.
            if (furthestCar.position.x - 1500 > loadedPieces[0].transform.position.x) {
                Destroy(loadedPieces[0]);
                loadedPieces.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Filters a list in place for levelId. Ids above 299 other than 309, 313 and 324 keep every
    /// piece. Ids with a case keep only pieces whose matching MotorSportsLevelPiece flag is set,
    /// and level 5 uses backgroundLevel. Other ids at or below 299 log an error and keep the list.
    /// Every prefab in a filtered list needs a MotorSportsLevelPiece component.
    /// </summary>
    void RemoveWrongLevelPieces(List<GameObject> ob) {
        if (levelId <= 299 || levelId == 309 || levelId == 313 || levelId == 324) {
            int index = 0;
            switch (levelId) {
                case 5:
                    // index only advances past kept pieces, because RemoveAt shifts the next piece
                    // into the current slot.
                    while (index < ob.Count) {
                        if (ob[index].GetComponent<MotorSportsLevelPiece>().backgroundLevel) {
                            index++;
                        } else {
                            ob.RemoveAt(index);
                        }
                    }
                    break;

                case 132:
                    while (index < ob.Count) {
                        if (ob[index].GetComponent<MotorSportsLevelPiece>().Level132) {
                            index++;
                        } else {
                            ob.RemoveAt(index);
                        }
                    }
                    break;

                case 133:
                    while (index < ob.Count) {
                        if (ob[index].GetComponent<MotorSportsLevelPiece>().Level133) {
                            index++;
                        } else {
                            ob.RemoveAt(index);
                        }
                    }
                    break;

                case 134:
                    while (index < ob.Count) {
                        if (ob[index].GetComponent<MotorSportsLevelPiece>().Level134) {
                            index++;
                        } else {
                            ob.RemoveAt(index);
                        }
                    }
                    break;

                case 135:
                    while (index < ob.Count) {
                        if (ob[index].GetComponent<MotorSportsLevelPiece>().Level135) {
                            index++;
                        } else {
                            ob.RemoveAt(index);
                        }
                    }
                    break;

                case 136:
                    while (index < ob.Count) {
                        if (ob[index].GetComponent<MotorSportsLevelPiece>().Level136) {
                            index++;
                        } else {
                            ob.RemoveAt(index);
                        }
                    }
                    break;

                case 137:
                    while (index < ob.Count) {
                        if (ob[index].GetComponent<MotorSportsLevelPiece>().Level137) {
                            index++;
                        } else {
                            ob.RemoveAt(index);
                        }
                    }
                    break;

                case 138:
                    while (index < ob.Count) {
                        if (ob[index].GetComponent<MotorSportsLevelPiece>().Level138) {
                            index++;
                        } else {
                            ob.RemoveAt(index);
                        }
                    }
                    break;

                case 139:
                    while (index < ob.Count) {
                        if (ob[index].GetComponent<MotorSportsLevelPiece>().Level139) {
                            index++;
                        } else {
                            ob.RemoveAt(index);
                        }
                    }
                    break;

                case 140:
                    while (index < ob.Count) {
                        if (ob[index].GetComponent<MotorSportsLevelPiece>().Level140) {
                            index++;
                        } else {
                            ob.RemoveAt(index);
                        }
                    }
                    break;

                case 309:
                    while (index < ob.Count) {
                        if (ob[index].GetComponent<MotorSportsLevelPiece>().Level309) {
                            index++;
                        } else {
                            ob.RemoveAt(index);
                        }
                    }
                    break;

                case 313:
                    while (index < ob.Count) {
                        if (ob[index].GetComponent<MotorSportsLevelPiece>().Level313) {
                            index++;
                        } else {
                            ob.RemoveAt(index);
                        }
                    }
                    break;

                case 324:
                    while (index < ob.Count) {
                        if (ob[index].GetComponent<MotorSportsLevelPiece>().Level324) {
                            index++;
                        } else {
                            ob.RemoveAt(index);
                        }
                    }
                    break;


                default:
                    Debug.LogError("ADD MOTORSPORTS LEVEL TO LEVEL PIECES!");
                    break;
            }
        }
    }

    /// <summary>
    /// Places each non-null custom piece in array order through CreateNextPiece(GameObject).
    /// </summary>
    void CreateLevelSpecificPieces() {
        if (customPieces != null) {
            foreach (GameObject go in customPieces) {
                if (go != null) {
                    CreateNextPiece(go);
                }
            }
        }

        // Levels 309 and 313 widen the background by 5000 beyond the placed pieces.
        if (levelId == 309) {
            totalPieceWidth += 5000;
        } else if (levelId == 313) {
            totalPieceWidth += 5000;
        }
    }
}
