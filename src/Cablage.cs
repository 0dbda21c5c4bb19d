/*
 * At start, this builds a fixed cable between two transforms. The cable is a vertical line up to
 * height 2.5, a level line across, and a vertical line down, with a small sphere at each upper
 * corner. Every segment is its own new GameObject with a LineRenderer, and nothing is moved or
 * removed afterwards.
 */
using UnityEngine;

public class Cablage : MonoBehaviour
{
    public Vector3 startPos = new Vector3(0, 0, 0);
    public Vector3 endPos = new Vector3(0, 2.5f, 0);
    public Color startColor = Color.black;
    public Color endColor = Color.black;
    public float startwidth = 0.1f;
    public float endwidth = 0.1f;
    public Transform OriginCable;
    public Transform DestinationCable;


    // Start is called before the first frame update
    void Start()
    {
        DrawCable(OriginCable.transform.position, DestinationCable.transform.position);
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    /// <summary>
    /// These parameters hide the Transform fields that have the same names. For example, origin
    /// (1,0,2) and destination (4,0,-1) give the points (1,0,2), (1,2.5,2), (4,2.5,-1) and
    /// (4,0,-1).
    /// </summary>
    public void DrawCable(Vector3 OriginCable, Vector3 DestinationCable)
    {
        DrawLine(OriginCable, new Vector3(OriginCable.x, 2.5f, OriginCable.z), startColor, endColor, startwidth, endwidth);
        Drawsphere(new Vector3(OriginCable.x, 2.5f, OriginCable.z), 0.1f);

        DrawLine(new Vector3(OriginCable.x, 2.5f, OriginCable.z), new Vector3(DestinationCable.x, 2.5f, DestinationCable.z), startColor, endColor, startwidth, endwidth);
        Drawsphere(new Vector3(DestinationCable.x, 2.5f, DestinationCable.z), 0.1f);
        
        DrawLine(new Vector3(DestinationCable.x, 2.5f, DestinationCable.z), DestinationCable, startColor, endColor, startwidth, endwidth);
    }

    public void Drawsphere(Vector3 Position, float size)
    {
        // Unity's primitive sphere has a diameter of 1, so size becomes the final diameter. The
        // sphere also comes with its own collider.
        GameObject SpheresCubes = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        SpheresCubes.transform.position = Position;
        SpheresCubes.transform.localScale = new Vector3(size, size, size);
      
    }

    public void DrawLine(Vector3 startPos, Vector3 endPos, Color startColor, Color endColor,float startwidth,float endwidth)
    {
        GameObject myLine = new GameObject();
        // By default the line uses world-space positions, so this transform position does not
        // offset the points.
        myLine.transform.position = startPos;
        myLine.AddComponent<LineRenderer>();
        LineRenderer lr = myLine.GetComponent<LineRenderer>();

        lr.material = new Material(Shader.Find("Legacy Shaders/Particles/Alpha Blended Premultiply"));

        lr.startColor = startColor;
        lr.endColor = endColor;
        lr.startWidth = startwidth;
        lr.endWidth = endwidth;

        lr.gameObject.AddComponent<SetRenderQueue>();

        lr.SetPosition(0, startPos);
        lr.SetPosition(1, endPos);
    }
}
