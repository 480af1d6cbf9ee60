/*
 * Mesh data of the dome screens, seen from their centre (triangles wound to face it).
 * DomeProjection: a sphere of the given radius spanning coverage x 360 degrees around (centred on
 * +Z) and 180 degrees from bottom to top, UV running 0 to 1 across both spans.
 * FullDomeProjection: a cap of the unit sphere around its pole on +Y, the given degrees across,
 * with the fisheye mapping of fulldome video.
 */
using System;
using System.Collections;
using UnityEngine;

public class DomeProjection
{
    public ArrayList mVertices = new ArrayList();
    public ArrayList mTriangles = new ArrayList();
    public ArrayList mUV = new ArrayList();

    public DomeProjection(int columns, int rows, float coverage, int radius)
    {
        for (int i = 0; i <= rows; i++)
        {
            double lat = Math.PI * ((double)i / rows - 0.5);
            for (int j = 0; j <= columns; j++)
            {
                double lon = 2 * Math.PI * coverage * ((double)j / columns - 0.5);
                mVertices.Add(new Vector3((float)(radius * Math.Cos(lat) * Math.Sin(lon)),
                                          (float)(radius * Math.Sin(lat)),
                                          (float)(radius * Math.Cos(lat) * Math.Cos(lon))));
                mUV.Add(new Vector2((float)j / columns, (float)i / rows));
            }
        }
        AddQuads(mTriangles, columns, rows);
    }

    // Two triangles a quad, a = (row i, column j), wound clockwise as seen from the centre.
    public static void AddQuads(ArrayList triangles, int columns, int rows)
    {
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                int a = i * (columns + 1) + j;
                int b = a + columns + 1;
                triangles.Add(a);
                triangles.Add(b);
                triangles.Add(b + 1);
                triangles.Add(a);
                triangles.Add(b + 1);
                triangles.Add(a + 1);
            }
        }
    }
}

public class FullDomeProjection
{
    public ArrayList mVertices = new ArrayList();
    public ArrayList mTriangles = new ArrayList();
    public ArrayList mUV = new ArrayList();

    public FullDomeProjection(int columns, int rows, int degrees)
    {
        double rim = degrees * Math.PI / 360;
        for (int i = 0; i <= rows; i++)
        {
            double theta = rim * i / rows;
            for (int j = 0; j <= columns; j++)
            {
                // Turned forward by the player (+90 degrees about X), local -Z is up, so v follows
                // -z; phi runs clockwise seen from the centre, keeping the triangles facing it.
                double phi = -2 * Math.PI * j / columns;
                mVertices.Add(new Vector3((float)(Math.Sin(theta) * Math.Cos(phi)),
                                          (float)Math.Cos(theta),
                                          (float)(-Math.Sin(theta) * Math.Sin(phi))));
                double r = 0.5 * theta / rim;
                mUV.Add(new Vector2((float)(0.5 + r * Math.Cos(phi)), (float)(0.5 + r * Math.Sin(phi))));
            }
        }
        DomeProjection.AddQuads(mTriangles, columns, rows);
    }
}
