/*
 * Builds a regular polygon with sideCnt corners on a circle of radius range, turned by rot
 * degrees, as a fan of triangles around its center, and can copy itself into a neighbour that
 * shares one edge. Both constructors read the static settings, so these must not change while
 * polygons that should fit together are being built. Terrain heights sampled at the center and at
 * each side's corners set how strongly each fan triangle is split. The facing triangle of a
 * connected neighbour is raised to at least that strength. The vertex queries collect every
 * triangle and its splits into a set of BiasVector2.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplitMeshPolygon
{
    /// <summary>
    /// Shared by every polygon; the list capacities below and both constructors read it.
    /// </summary>
    public static int sideCnt = 4;
    public static float range = 6;

    public static float rot = 0;

    public Vector2 centerPoint;

    /// <summary>
    /// Side i runs from corner i to corner i+1, and sideTriangles[i] and connections[i] belong to
    /// that same side.
    /// </summary>
    public List<SplitMeshLine> sides = new List<SplitMeshLine>(sideCnt);
    public List<SplitMeshTriangle> sideTriangles = new List<SplitMeshTriangle>(sideCnt);
    public List<SplitMeshPolygon> connections = new List<SplitMeshPolygon>(sideCnt);

    public SplitMeshPolygon(Vector2 startOffset)
    {
        Vector2 sizes = GetSize();
        Vector2[] points = getpoints();
        // With 4 sides and range 6 the size is 12 by 12, so the center lands at startOffset plus
        // (6, 6).
        centerPoint = startOffset + sizes / 2;

        for (int i = 0; i < sideCnt; i++)
        {
            Vector2 start = centerPoint + points[i];
            // The modulo closes the loop, so the last side ends at corner 0.
            Vector2 end = centerPoint + points[(i + 1) % (sideCnt)];
            sides.Add(new SplitMeshLine(start, end));
        }

        for (int i = 0; i < sideCnt; i++)
        {
            Vector2 start = centerPoint + points[(i)];
            Vector2 end = centerPoint + points[(i + 1) % (sideCnt)];
            SplitMeshTriangle t = new SplitMeshTriangle(centerPoint, start, end);
            sideTriangles.Add(t);
        }

        // One null slot per side, so connections[i] can be read before any neighbour is stored.
        for (int i = 0; i < sideCnt; i++)
        {
            connections.Add(null);
        }
    }

    public SplitMeshPolygon(SplitMeshPolygon oldPolygon, int idx)
    {
        ///Build triangles and polygons
        for (int i = 0; i < sideCnt; i++)
        {
            connections.Add(null);
        }


        SplitMeshLine startline = oldPolygon.sides[idx];
        // With an even sideCnt this is the side opposite idx; with 4 sides, side 0 pairs with side
        // 2.
        int endIdx = (idx + (sideCnt / 2)) % sideCnt;
        SplitMeshLine endline = oldPolygon.sides[endIdx];

        // With 4 sides, range 6 and rot 0, side 0 starts at (6,0) and side 2 ends at (0,-6) from
        // the center, so the offset is (6,6) and the shifted side 2 lies on side 0 in reverse.
        Vector2 newOffset = startline.start - endline.end;

        centerPoint = oldPolygon.centerPoint + newOffset;

        //create new sides out of the old sides ofsets by the newOffset
        for (int i = 0; i < sideCnt; i++)
        {
            SplitMeshLine oldline = oldPolygon.sides[i];
            SplitMeshLine newline = new SplitMeshLine(oldline.start + newOffset, oldline.end + newOffset);
            sides.Add(newline);
        }

        for (int i = 0; i < sideCnt; i++)
        {
            Vector2 start = sides[i].start;
            // The sides form a closed loop, so the next side's start equals this side's end.
            Vector2 end = sides[(i + 1) % (sideCnt)].start;
            SplitMeshTriangle t = new SplitMeshTriangle(centerPoint, start, end);
            sideTriangles.Add(t);
        }
    }

    public static Vector2 GetSize()
    {
        // The step is a float division, so 7 sides give 51.43 degrees each.
        float angleStep = 360f / sideCnt;


        Vector2 v = new Vector2(range, 0);
        float leftMost = 0;
        float rightMost = 0;
        float upMost = 0;
        float downMost = 0;

        for (int i = 0; i < sideCnt; i++)
        {
            // The same corners as getpoints: with 4 sides, range 6 and rot 0 they sit at 0, 90,
            // 180 and 270 degrees, which gives a size of 12 by 12.
            float angle = angleStep * i + rot;
            // Rotating about the y axis gives a cosine on x and a negated sine on z, which mirrors
            // getpoints' y without changing the span.
            Vector3 v3 = Quaternion.Euler(0, angle, 0) * v;
            // The extremes start at 0, so the measured box always contains the center.
            leftMost = Mathf.Min(leftMost, v3.x);
            rightMost = Mathf.Max(rightMost, v3.x);
            upMost = Mathf.Min(upMost, v3.z);
            downMost = Mathf.Max(downMost, v3.z);
        }

        return new Vector2(rightMost - leftMost, downMost - upMost);
    }

    public static Vector2[] getpoints()
    {
        float angleStep = 360f / sideCnt;

        Vector2[] points = new Vector2[sideCnt];
        for (int i = 0; i < sideCnt; i++)
        {
            float angle = (angleStep) * i + rot;
            // Corners run counterclockwise in the x-y plane, starting at rot degrees.
            float x = range * Mathf.Cos(Mathf.Deg2Rad * angle);
            float y = range * Mathf.Sin(Mathf.Deg2Rad * angle);
            points[i] = new Vector2(x, y);
        }

        return points;
    }

    public void SplitByTerrain(Terrain terrain, float percent)
    {
        TerrainData terrainData = terrain.terrainData;
        // Vector2 y is used as world z, because SampleHeight works on world x and z.
        float centerHeight = terrain.SampleHeight(new Vector3(centerPoint.x, 0, centerPoint.y));
        for (int i = 0; i < sides.Count; i++)
        {
            SplitMeshLine side = sides[i];
            float heightp1 = terrain.SampleHeight(new Vector3(side.start.x, 0, side.start.y));
            float heightp2 = terrain.SampleHeight(new Vector3(side.end.x, 0, side.end.y));
            // Example: heights 10, -20 and 5 with percent 0.5 give a largest absolute value of 20
            // and a strength of 10.
            int strength = Mathf.RoundToInt(Mathf.Max(new float[] { Mathf.Abs(heightp1), Mathf.Abs(heightp2), Mathf.Abs(centerHeight) }) * percent);
            SplitMeshTriangle t = sideTriangles[i];
            t.ResetForStrength(strength);


            //Doing this on both sides will effectively recurse to all
            SplitMeshPolygon neighbour = connections[i];
            if (neighbour != null)
            {
                // The neighbour faces side i with its opposite side, as in the shifting
                // constructor. Raising only weaker triangles keeps the larger strength on the
                // shared edge.
                int endIdx = (i + (sideCnt / 2)) % sideCnt;
                SplitMeshTriangle splitTriangle = neighbour.sideTriangles[endIdx];
				if (splitTriangle.Strength < strength) {
					splitTriangle.ResetForStrength(strength);
				}
            }
        }
    }

    public void SplitByTerrain(Terrain terrain, int depth, int bias, float percent)
    {
        TerrainData terrainData = terrain.terrainData;
        for (int i = 0; i < sideTriangles.Count; i++)
        {
            SplitMeshTriangle t = sideTriangles[i];
            // Each fan triangle decides its own splitting from the terrain.
            if (t.ResetForStrength(terrain, depth, bias, percent))
            {

            }
        }
    }

    public int GetAllVertexCount()
    {
        // Corners shared by neighbouring fan triangles count once, as far as BiasVector2 equality
        // matches them.
        HashSet<BiasVector2> verts = new HashSet<BiasVector2>();
        for (int i = 0; i < sideTriangles.Count; i++)
        {
            FillVertList(verts, sideTriangles[i]);
        }
        return verts.Count;
    }

    public HashSet<BiasVector2> GetAllVerts()
    {
        HashSet<BiasVector2> verts = new HashSet<BiasVector2>();
        for (int i = 0; i < sideTriangles.Count; i++)
        {
            FillVertList(verts, sideTriangles[i]);
        }
        return verts;
    }

    private void FillVertList(HashSet<BiasVector2> verts, SplitMeshTriangle triangle)
    {
        verts.Add(new BiasVector2(triangle.p1));
        verts.Add(new BiasVector2(triangle.p2));
        verts.Add(new BiasVector2(triangle.p3));
        // The corners of a split triangle are added before its splits, so they stay in the set.
        if (triangle.hasSpilted)
        {
            List<SplitMeshTriangle> list = triangle.GetSplits();
            for (int i = 0; i < list.Count; i++)
            {
                FillVertList(verts, list[i]);
            }
        }
    }
}
