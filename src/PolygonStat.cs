/*
 * Draws a five-point radar chart as a mesh and animates it toward new stat values. Start creates
 * the mesh and gives it to the MeshFilter. Init places each vertex on its maxPoints anchor, then
 * UdpatePolygon rebuilds vertices, UVs and Triangulator2 triangles. SetStat stores five values and
 * starts an animation that Update runs over timeToChange seconds. Each frame of it moves every
 * vertex toward a point between zero and its anchor. Setting test to true runs Test once on the
 * next frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PolygonStat : MonoBehaviour
{
    /// <summary>
    /// Each value is an index into statsValues, vertices2d and maxPoints, so Atk uses slot 0 and
    /// Def slot 4.
    /// </summary>
    enum Stat { Atk, Pv, Mag, Dki, Def};

    public Mesh mesh;
    public RectTransform zero;
    public MeshFilter meshFilter;

    public float timeToChange;
    float elapsedTime = 0.0f;

    public bool changeVal;

    public Vector2[] vertices2d = new Vector2[5];
    public List<Vector3> vertices3d = new List<Vector3>();
    public List<Vector2> uvList = new List<Vector2>();
    public List<int> tri = new List<int>();

    public RectTransform[] maxPoints = new RectTransform[5];
    PolygonStatValue[] statsValues = new PolygonStatValue[5];

    [Header("Render")]
    public MeshRenderer meshRenderer;
    public int sortingOrder;
    public string sortingLayerName = "Default";

    void Start()
    {
        mesh = new Mesh();
        meshFilter.sharedMesh = mesh;
        Init();

        meshRenderer.sortingLayerName = sortingLayerName;
        meshRenderer.sortingOrder = sortingOrder;
    }

    /// <summary>
    /// Initialise le polygone
    /// </summary>
    public void Init()
    {
        // maxPoints needs at least as many entries as vertices2d; the chart starts fully extended.
        for (int i = 0; i < vertices2d.Length; i++)
        {
            vertices2d[i] = maxPoints[i].anchoredPosition;
        }
        UdpatePolygon();
    }

    /// <summary>
    /// Fonction permettant de mettre à jour l'affichage du polygone.
    /// </summary>
    void UdpatePolygon()
    {

        Triangulator2 tr = new Triangulator2(vertices2d.ToArray());
        tri.Clear();
        vertices3d.Clear();
        uvList.Clear();

        // convertion des vertices 2D -> 3D
        for (int i = 0; i < vertices2d.Length; i++)
        {
            vertices3d.Add(new Vector3(vertices2d[i].x, vertices2d[i].y, 0));
        }

        // convertion des vertices 3 -> 2D pour les UV
        for (int i = 0; i < vertices3d.Count; i++)
        {
            // UVs are the raw anchored positions, not scaled to 0..1.
            uvList.Add(new Vector2(vertices3d[i].x, vertices3d[i].y));
        }

        mesh.Clear();
        mesh.vertices = vertices3d.ToArray();
        mesh.uv = uvList.ToArray();
        mesh.triangles = tr.Triangulate();
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }

    /// <summary>
    /// Fonction permettant de changer les valeurs sur les stats dans la radar
    /// </summary>
    public void SetStat(PolygonStatValue atk, PolygonStatValue pv, PolygonStatValue mag, PolygonStatValue dki, PolygonStatValue def)
    {
        statsValues[(int)Stat.Atk] = atk;
        statsValues[(int)Stat.Pv] = pv;
        statsValues[(int)Stat.Mag] = mag;
        statsValues[(int)Stat.Dki] = dki;
        statsValues[(int)Stat.Def] = def;

        elapsedTime = 0.0f;
        changeVal = true;
    }

    void Update()
    {
        if(changeVal)
        {
            // elapsedTime reaches 1 after timeToChange seconds.
            elapsedTime += Time.deltaTime / timeToChange;

            if (elapsedTime <= 1)
            {
                for (int i = 0; i < statsValues.Length; i++)
                {
                    // The value is normalized to 0..1 and clamped, and max must differ from min.
                    // For min 48, max 259 and value 153.5, the target point lies half way from
                    // zero to the anchor.
                    float percent = (statsValues[i].value - statsValues[i].min) / (statsValues[i].max - statsValues[i].min);
                    percent = Mathf.Clamp01(percent);
                    Vector2 endPosition = Vector2.Lerp(zero.anchoredPosition, maxPoints[i].anchoredPosition, percent);
                                       
                    // The lerp starts from the current vertex rather than a fixed start, so each
                    // frame closes part of the remaining gap and the motion slows near the target.
                    vertices2d[i] = Vector2.Lerp(vertices2d[i], endPosition, elapsedTime);

                    UdpatePolygon();
                }
            }
            else
            {
                changeVal = false;
                elapsedTime = 0.0f;
            }
        }

        if(test)
        {
            test = false;
            Test();
        }
    }

    public bool test;

    public void Test()
    {
        // Integer Random.Range excludes its upper bound, so each upper bound is one above max to
        // let max itself be drawn.
        PolygonStatValue atk = new PolygonStatValue { min = 48, max = 259, value = Random.Range(48, 260)};

        PolygonStatValue pv = new PolygonStatValue { min = 1500, max = 4000, value = Random.Range(1500, 4001) };

        PolygonStatValue mag = new PolygonStatValue { min = 100, max = 600, value = Random.Range(100, 601) };

        PolygonStatValue dki = new PolygonStatValue { min = 3, max = 9, value = Random.Range(3, 10) };

        PolygonStatValue def = new PolygonStatValue { min = 48, max = 259, value = Random.Range(48, 260) };

        SetStat(atk, pv, mag, dki, def);
    }
}
