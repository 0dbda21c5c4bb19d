/*
 * Builds a wall mesh from an outline of points. Each point yields a vertex pair 2.5 units apart in
 * Y, and consecutive pairs are joined into quads that close back to the first point. The one mesh
 * goes into two new GameObjects parented under SHIP, both tagged WALL on layer 9 and given
 * colliders. isInRift decides which of them gets ShipOutside and which gets ShipMaterial with
 * SetRenderQueue, and only the second also gets ReverseNormals. The inner vertex positions are
 * logged and written to the DS text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MeshGeneration : MonoBehaviour
{
    public Material ShipMaterial;
    public Material ShipOutside;
    public Vector3[] ShipVertices;
    public Vector2[] ShipUv;
    public int[] ShipTriangles;
    public bool isInRift;
    string debs="";
    void Start()
    {
    }


    public void GenerateShipMesh(Vector3[] points)
    {
        GameObject innerSquare;
        GameObject outerSquare;
        if (points.Length!=0){
        // There are two vertices per point: even index 2i is the raised top copy and odd index
        // 2i+1 is the point itself. Six triangle indices per point cover one quad each.
        ShipVertices = new Vector3[points.Length*2];
        ShipUv = new Vector2[points.Length*2];
        ShipTriangles = new int[points.Length*6];
        int numV = 0;
        debs="";
        for (int i=0;i<points.Length;i++)
        {
            //OUTSIDE
            ShipVertices[numV]= new Vector3(points[i].x,points[i].y+2.5f,points[i].z);
            // UVs reuse the X and Y coordinates directly, unnormalized, so the top vertices carry
            // the same 2.5 offset in V.
            ShipUv[numV] = new Vector2(points[i].x,points[i].y+2.5f);
            numV++;
            //INSIDE
            ShipVertices[numV]= new Vector3(points[i].x,points[i].y,points[i].z);
            debs+=ShipVertices[numV].ToString();
            ShipUv[numV] = new Vector2(points[i].x,points[i].y);
            numV++;
        }
        Debug.Log(debs);
        GameObject.Find("DS").GetComponent<Text>().text=debs;
        int numP=0;
        int numT=0;
        int current=1;
        while (current<points.Length)
        {
            // Each pass joins points current-1 and current with two triangles. With 3 points the
            // passes write (0,2,1),(1,2,3) and then (2,4,3),(3,4,5), leaving numP at 4.
            ShipTriangles[numT]=numP;
            numT++;
            ShipTriangles[numT]=numP+2;
            numT++;
            ShipTriangles[numT]=numP+1;
            numT++;
            ShipTriangles[numT]=numP+1;
            numT++;
            ShipTriangles[numT]=numP+2;
            numT++;
            ShipTriangles[numT]=numP+3;
            numT++;
            current++;
            numP+=2;
        }
        if (current==points.Length){
            // numP becomes the last odd vertex, 2n-1. For 3 points the closing quad is
            // (4,0,5),(5,0,1), which wraps the last pair back to the first and fills the final
            // group of six indices.
            numP+=1;
            ShipTriangles[numT]=numP-1;
            numT++;
            ShipTriangles[numT]=0;
            numT++;
            ShipTriangles[numT]=numP;
            numT++;
            ShipTriangles[numT]=numP;
            numT++;
            ShipTriangles[numT]=0;
            numT++;
            ShipTriangles[numT]=1;
        }
        }
        Mesh mesh = new Mesh();
        mesh.vertices = ShipVertices;
        mesh.uv = ShipUv;
        mesh.triangles = ShipTriangles;
        innerSquare = new GameObject("Mesh",typeof(MeshFilter),typeof(MeshRenderer));
        innerSquare.transform.localScale = new Vector3(1f,1f,1f);
        innerSquare.GetComponent<MeshFilter>().mesh = mesh;
        innerSquare.AddComponent<MeshCollider>();
        if (isInRift){
            innerSquare.GetComponent<MeshRenderer>().material = ShipOutside;
        }else{
            innerSquare.GetComponent<MeshRenderer>().material = ShipMaterial;
            innerSquare.AddComponent<SetRenderQueue>();
        }
        innerSquare.tag = "WALL";
        innerSquare.layer = 9;
        innerSquare.transform.SetParent(GameObject.Find("SHIP").transform);
        
        outerSquare = new GameObject("Mesh",typeof(MeshFilter),typeof(MeshRenderer));
        outerSquare.transform.localScale = new Vector3(1f,1f,1f);
        outerSquare.GetComponent<MeshFilter>().mesh = mesh;
        outerSquare.AddComponent<MeshCollider>();
        if (!isInRift){
            outerSquare.GetComponent<MeshRenderer>().material = ShipOutside;
        }else{
            outerSquare.GetComponent<MeshRenderer>().material = ShipMaterial;
            outerSquare.AddComponent<SetRenderQueue>();
        }
        outerSquare.AddComponent<ReverseNormals>();
        outerSquare.tag = "WALL";
        outerSquare.layer = 9;
        outerSquare.transform.SetParent(GameObject.Find("SHIP").transform);
    }
}
