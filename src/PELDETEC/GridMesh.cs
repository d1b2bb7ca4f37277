using System.Collections.Generic;
using UnityEngine;

namespace PELDETEC
{
    public static class GridMesh
    {
        public struct GridInfo
        {
            public Vector3Int[] positions;
            public Color color;

            public GridInfo(Vector3Int[] positions, Color color)
            {
                this.positions = positions;
                this.color = color;
            }
        }

        /// <summary>
        /// One quad per cell in the x-z plane, centred on the origin; the UVs span 0..1 over the
        /// whole grid, so a texture of size texels gives one texel per cell.
        /// </summary>
        public static void CalculateFullGridEven(ref Mesh mesh, Vector2Int size)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uv = new List<Vector2>();
            List<int> triangles = new List<int>();
            Vector3 corner = new Vector3(-size.x / 2f, 0f, -size.y / 2f);

            for (int x = 0; x < size.x; x++)
            {
                for (int z = 0; z < size.y; z++)
                {
                    AddQuad(vertices, triangles, corner + new Vector3(x, 0f, z));
                }
            }
            for (int i = 0; i < vertices.Count; i++)
            {
                uv.Add(new Vector2((vertices[i].x - corner.x) / size.x, (vertices[i].z - corner.z) / size.y));
            }

            mesh.Clear();
            mesh.vertices = vertices.ToArray();
            mesh.uv = uv.ToArray();
            mesh.triangles = triangles.ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }

        /// <summary>
        /// One quad on the floor of each cell, in the colour of its GridInfo.
        /// </summary>
        public static void CalculateHighlightGrid(ref Mesh mesh, params GridInfo[] infos)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<Color> colors = new List<Color>();
            List<int> triangles = new List<int>();

            foreach (GridInfo info in infos)
            {
                foreach (Vector3Int position in info.positions)
                {
                    AddQuad(vertices, triangles, position);
                    colors.AddRange(new Color[] { info.color, info.color, info.color, info.color });
                }
            }

            mesh.Clear();
            mesh.vertices = vertices.ToArray();
            mesh.colors = colors.ToArray();
            mesh.triangles = triangles.ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }

        /// <summary>
        /// Adds the unit quad from corner to corner + (1, 0, 1), wound clockwise seen from above so
        /// it faces up.
        /// </summary>
        private static void AddQuad(List<Vector3> vertices, List<int> triangles, Vector3 corner)
        {
            int start = vertices.Count;
            vertices.Add(corner);
            vertices.Add(corner + new Vector3(0f, 0f, 1f));
            vertices.Add(corner + new Vector3(1f, 0f, 1f));
            vertices.Add(corner + new Vector3(1f, 0f, 0f));
            triangles.AddRange(new int[] { start, start + 1, start + 2, start, start + 2, start + 3 });
        }
    }
}
