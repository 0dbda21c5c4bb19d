/*
 * Draws cables as three LineRenderer segments: up from the origin to height 2.5, across at that
 * height, and down to the destination. DrawCable creates the segments under SHIP and returns them
 * in a cable struct. ChangeCable moves the far end, setParentofCable rehangs all three under the
 * PLAYERSHIP object in local space, and DeleteCable destroys them. Start draws one cable between
 * the two public endpoints.
 */
using UnityEngine;

public class cable2 : MonoBehaviour
{
    #region Public variables

    /// <summary>
    /// World-space endpoints read once in Start; changing them later does not move the drawn cable.
    /// </summary>
    public Vector3 OriginCable;
    public Vector3 DestinationCable;
    #endregion

    #region Line defaults
    public Vector3 startPos = new Vector3(0, 0, 0);
    public Vector3 endPos = new Vector3(0, 2.5f, 0);

    public Color startColor = Color.black;
    public Color endColor = Color.black;
    public float startwidth = .1f;
    public float endwidth = .1f;
    #endregion
    private void Start()
    {
        DrawCable(OriginCable, DestinationCable);

    }

    private void Update()
    {

    }


    /// <summary>
    /// Example: origin (1,0,2) and destination (4,0,6) give (1,0,2) to (1,2.5,2), then to
    /// (4,2.5,6), then down to (4,0,6). Colour and width are fixed here, whatever the instance
    /// fields hold.
    /// </summary>
    public static cable DrawCable(Vector3 OriginCable, Vector3 DestinationCable){

        // A local struct must have every field assigned before it is returned; the seven
        // assignments below cover all seven fields.
        cable thisCable;
        thisCable.startColor = Color.black;
        thisCable.endColor = Color.black;
        thisCable.startwidth = .1f;
        thisCable.endwidth = .1f;

        thisCable.firstLine = DrawLine(OriginCable, new Vector3(OriginCable.x, 2.5f, OriginCable.z), thisCable.startColor, thisCable.endColor, thisCable.startwidth, thisCable.endwidth);
        thisCable.secondLine = DrawLine(new Vector3(OriginCable.x, 2.5f, OriginCable.z), new Vector3(DestinationCable.x, 2.5f, DestinationCable.z), thisCable.startColor, thisCable.endColor, thisCable.startwidth, thisCable.endwidth);
        thisCable.thirdLine = DrawLine(new Vector3(DestinationCable.x, 2.5f, DestinationCable.z), DestinationCable, thisCable.startColor, thisCable.endColor, thisCable.startwidth, thisCable.endwidth);

        return thisCable;
    }

    /// <summary>
    /// Only the destination end moves: the second segment's far point and both points of the third.
    /// OriginCable is not read. The struct is passed by value, but its fields refer to the same
    /// GameObjects, so the edits reach the live lines, in whatever space each LineRenderer
    /// currently uses.
    /// </summary>
    public static void ChangeCable(cable tCable, Vector3 OriginCable, Vector3 DestinationCable){

        
        tCable.secondLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(DestinationCable.x, 2.5f, DestinationCable.z));
        tCable.thirdLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(DestinationCable.x, 2.5f, DestinationCable.z));

        tCable.thirdLine.GetComponent<LineRenderer>().SetPosition(1, DestinationCable );

        
    }

    public static void Drawsphere(Vector3 Position, float size){
       GameObject gameObj = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		gameObj.transform.position = Position;
		gameObj.transform.localScale = new Vector3(size, size, size); 
    }

    /// <summary>
    /// Unity destroys these at the end of the frame, so the references still resolve until then.
    /// </summary>
    public static void DeleteCable(cable toDestroy){

        Destroy(toDestroy.firstLine);
        Destroy(toDestroy.secondLine);
        Destroy(toDestroy.thirdLine);
    }

    /// <summary>
    /// Each endpoint becomes its offset from the ship: GO2 is placed on the point, and negating the
    /// ship's position seen from GO2 gives point minus ship position. Example: point (5,2.5,3),
    /// ship at (1,0,1) gives (4,2.5,2); with the line object moved onto the ship, the segment stays
    /// put and then follows the ship.
    /// </summary>
    public static void setParentofCable(cable thisCable){

        GameObject GO = GameObject.FindGameObjectWithTag("PLAYERSHIP");
        // A new GameObject has no parent, identity rotation and unit scale, so
        // InverseTransformPoint on it is a plain subtraction.
        GameObject GO2 = new GameObject();

        thisCable.firstLine.transform.SetParent(GO.transform);
        GO2.transform.position = thisCable.firstLine.GetComponent<LineRenderer>().GetPosition (0);
        thisCable.firstLine.GetComponent<LineRenderer>().SetPosition (0, new Vector3(-GO2.transform.InverseTransformPoint(GO.transform.position).x, -GO2.transform.InverseTransformPoint(GO.transform.position).y, -GO2.transform.InverseTransformPoint(GO.transform.position).z)) ;
        GO2.transform.position = thisCable.firstLine.GetComponent<LineRenderer>().GetPosition (1);
        thisCable.firstLine.GetComponent<LineRenderer>().SetPosition (1, new Vector3(-GO2.transform.InverseTransformPoint(GO.transform.position).x, -GO2.transform.InverseTransformPoint(GO.transform.position).y, -GO2.transform.InverseTransformPoint(GO.transform.position).z)) ;
        thisCable.firstLine.GetComponent<LineRenderer>().useWorldSpace = false ;
        thisCable.firstLine.transform.localPosition = new Vector3(0, 0, 0);


        thisCable.secondLine.transform.SetParent(GO.transform);
        GO2.transform.position = thisCable.secondLine.GetComponent<LineRenderer>().GetPosition (0);
        thisCable.secondLine.GetComponent<LineRenderer>().SetPosition (0, new Vector3(-GO2.transform.InverseTransformPoint(GO.transform.position).x, -GO2.transform.InverseTransformPoint(GO.transform.position).y, -GO2.transform.InverseTransformPoint(GO.transform.position).z)) ;
        GO2.transform.position = thisCable.secondLine.GetComponent<LineRenderer>().GetPosition (1);
        thisCable.secondLine.GetComponent<LineRenderer>().SetPosition (1, new Vector3(-GO2.transform.InverseTransformPoint(GO.transform.position).x, -GO2.transform.InverseTransformPoint(GO.transform.position).y, -GO2.transform.InverseTransformPoint(GO.transform.position).z)) ;
        thisCable.secondLine.GetComponent<LineRenderer>().useWorldSpace = false ;
        thisCable.secondLine.transform.localPosition = new Vector3(0, 0, 0);


        thisCable.thirdLine.transform.SetParent(GO.transform);
        GO2.transform.position = thisCable.thirdLine.GetComponent<LineRenderer>().GetPosition (0);
        thisCable.thirdLine.GetComponent<LineRenderer>().SetPosition (0, new Vector3(-GO2.transform.InverseTransformPoint(GO.transform.position).x, -GO2.transform.InverseTransformPoint(GO.transform.position).y, -GO2.transform.InverseTransformPoint(GO.transform.position).z)) ;
        GO2.transform.position = thisCable.thirdLine.GetComponent<LineRenderer>().GetPosition (1);
        thisCable.thirdLine.GetComponent<LineRenderer>().SetPosition (1, new Vector3(-GO2.transform.InverseTransformPoint(GO.transform.position).x, -GO2.transform.InverseTransformPoint(GO.transform.position).y, -GO2.transform.InverseTransformPoint(GO.transform.position).z)) ;
        thisCable.thirdLine.GetComponent<LineRenderer>().useWorldSpace = false ;
        thisCable.thirdLine.transform.localPosition = new Vector3(0, 0, 0);
        Destroy(GO2);
    }

    /// <summary>
    /// A new LineRenderer has two points and uses world space by default, so both points are world
    /// coordinates. Needs a GameManager with AttachedSystems and a SHIP object in the scene.
    /// </summary>
    public static GameObject DrawLine(Vector3 startPos, Vector3 endPos, Color startColor, Color endColor, float startwidth, float endwidth)
    {
        
        GameObject GO = new GameObject() {transform = {
			position = startPos,
		}};
        GO.AddComponent<LineRenderer>();
        LineRenderer LR = GO.GetComponent<LineRenderer>();
        LR.material = GameObject.Find("GameManager").GetComponent<AttachedSystems>().cableMaterial ;
		LR.startColor = startColor;
		LR.endColor = endColor;
		LR.startWidth = startwidth;
		LR.endWidth = endwidth;
		LR.SetPosition(0, startPos);
		LR.SetPosition(1, endPos);
        GO.transform.SetParent(GameObject.Find("SHIP").transform);
        return GO;
    }
      /// <summary>
      /// Handle for one drawn cable; copies share the same three line objects.
      /// </summary>
      public struct cable
    {
        public GameObject firstLine;
        public GameObject secondLine;
        public GameObject thirdLine;
        public Color startColor;
        public Color endColor;
        public float startwidth;
        public float endwidth;

    }
}
