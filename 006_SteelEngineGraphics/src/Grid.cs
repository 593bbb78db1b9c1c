using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace SteelEngine.Graphics
{
  class Grid:Primitive
  {
    private VertexPositionColor[] vertices;
    private IndexBuffer iBuffer;
    private int nVertices;
    private int nPrimitives;

    public Grid(float size, int nbCells)
    {
      // nbCells cells take nbCells + 1 points a side; from here on nbCells counts those points.
      nbCells++;
      // One vertex per grid point, nbCells per side, stored row by row. Point (i, j) is at index j
      // + i*nbCells, with x = j*d and z = i*d. With size 10 and 5 cells, d is 2.
      nVertices = nbCells * nbCells;
      vertices = new VertexPositionColor[nVertices];
      float d = size / (nbCells - 1);
      int next = 0;
      for (int i = 0; i < nbCells; i++)
      {
        for (int j = 0; j < nbCells; j++)
        {
          vertices[next] = new VertexPositionColor();
          vertices[next].Position = new Vector3(j * d, 0, i * d);
          vertices[next].Color = Color.Yellow;
          next++;
        }
      }
      // The graphics device must already exist.
      VBuffer = new VertexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(VertexPositionColor), nVertices, BufferUsage.WriteOnly);
      VBuffer.SetData(vertices);
      // Each row and each column of nbCells points has nbCells - 1 segments.
      nPrimitives = nbCells * (nbCells - 1) * 2;
      // Line list, so two indices per segment. Index values are shorts, so nbCells*nbCells must
      // stay at or below 32767.
      short[] indexes = new short[nPrimitives * 2];
      next = 0;
      for (int i = 0; i < nbCells; i++)
      {
        for (int j = 0; j < nbCells; j++)
        {
          // Each point links right to j+1 and down to the next row. The last column only links
          // down, the last row only links right, and the last point adds nothing.
          if (j < nbCells - 1)
          {
            if (i < nbCells - 1)
            {
              indexes[next] = (short)(j + (i * nbCells));
              indexes[next + 1] = (short)(indexes[next] + nbCells);
              indexes[next + 2] = indexes[next];
              indexes[next + 3] = (short)(indexes[next] + 1);
              next += 4;
            }
            else
            {
              indexes[next] = (short)(j + (i * nbCells));
              indexes[next + 1] = (short)(indexes[next] + 1);
              next += 2;
            }
          }
          else
            if (i < nbCells - 1)
            {
              indexes[next] = (short)(j + (i * nbCells));
              indexes[next + 1] = (short)(indexes[next] + nbCells);
              next += 2;
            }
        }
      }
      IBuffer = new IndexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(short), nPrimitives*2, BufferUsage.WriteOnly);
      IBuffer.SetData<short>(indexes);
    }

    public IndexBuffer IBuffer
    {
      get { return iBuffer; }
      set { iBuffer = value; }
    }

    public int NVertices
    {
      get { return nVertices; }
      set { nVertices = value; }
    }

    public int NPrimitives
    {
      get { return nPrimitives; }
      set { nPrimitives = value; }
    }

  }
}
