using Godot;
using System;
using System.Collections.Generic;
using Utils;
using Terra = HexTerra.Terra;
using GodotUtils;

namespace ImagoMundi;


internal class ForestGen {
    private readonly Terra Terra;
    private readonly Image LocusImage;
    private readonly Image BgImage;
    private bool[,] ForestMask = null!;

    public ForestGen(Terra terra, Image locusImage, Image bgImage) {
        Terra = terra;
        LocusImage = locusImage;
        BgImage = bgImage;
        CreateMasks();
    }

    void CreateMasks() {
        bool[,] highForestMask = HeightDataExtractor.CreateThresholdMask(LocusImage, 0.95f, HeightDataExtractor.Channel.Blue);
        bool[,] lowForestMask = HeightDataExtractor.CreateThresholdMask(BgImage, 0.6f, HeightDataExtractor.Channel.Blue);

        // The mask is indexed [x, y] with the background image's size, so both images are assumed
        // to share the same dimensions.
        ForestMask = new bool[BgImage.GetWidth(), BgImage.GetHeight()];

        // Intersect the two sets
        for (int y = 0; y < highForestMask.GetLength(0); y++)
            for (int x = 0; x < highForestMask.GetLength(1); x++)
                if (highForestMask[y, x] && lowForestMask[y, x])
                    ForestMask[y, x] = true;

    }





    /// <summary>
    /// Tree colors organized into distinct variety families, blending deep pine greens to lighter sage tones.
    /// </summary>
    // Deep, rich greens (Pines and deep Cypress)
    private static readonly Color[] _treeColors2 = new Color[]
    {
    new Color("#3a5f0b"), new Color("#4a6b1f"), new Color("#556b2f"),
    new Color("#6b8e23"), new Color("#808000"), new Color("#8a9a5b"),
    new Color("#b0ac4b"), new Color("#2e4600"), new Color("#3d4a1f")
    };
    private static readonly Color[] _treeColors = new Color[]
    {
    new Color("#a89b6d"), new Color("#576b3d"), new Color("#5f6b4b"),
    new Color("#788f4a"), new Color("#5c5c00"), new Color("#909974"),
    new Color("#b0ac4b"), new Color("#778069"), new Color("#434a34")
    };



    /// <summary>
    /// Creates a mostly uniform grid of tree quads to represent a forest cluster.
    /// Overlapping the grid slightly and applying a Y-sort ensures that trees
    /// present a uniform wall of foliage without exposing hard square edges.
    /// </summary>
    public MultiMeshInstance2D CreateForestMultiMesh(VecInt2 cell, Texture2D treeTexture)
    {
        const int xCount = 20;
        const int yCount = 24;

        // Increase the jitter radius to look completely organic and break the grid lines
        Vector2 jitterRadius = new Vector2(Terra.CellSize.X / 20f, Terra.CellSize.Y / 20f);      

        // We overlap the grid: start negative offset and end positive to bridge cell gaps.
        float cellStepX = Terra.CellSize.X / xCount;
        float cellStepY = Terra.CellSize.Y / yCount;

        var gridPos = Terra.CellCenter(cell);
        // Starting six steps before the cell edge and looping 12 extra steps covers six steps
        // beyond each side; with xCount 20 that is 32 columns spanning 1.6 cell widths.
        float startX = gridPos.X - Terra.CellSize.X / 2 - 6 * cellStepX;
        float startY = gridPos.Y - Terra.CellSize.Y / 2 - 6 * cellStepY;

        var treeDataList = new List<TreeData>();

        for (int y = 0; y < yCount + 12; y++)
        {
            float rowY = startY + y * cellStepY;

            for (int x = 0; x < xCount + 12; x++)
            {
                float rowX = startX + x * cellStepX;

                // The sample point is truncated to a pixel and bounds-checked, since the
                // overlapping grid reaches past the cell and can fall outside the mask.
                if ((int)rowX < ForestMask.GetLength(0) && (int)rowY < ForestMask.GetLength(1)
                    && (int)rowX >= 0 && (int)rowY >= 0 && ForestMask[(int)rowX, (int)rowY])
                {
                    // Use high-frequency mathematical noise to ensure adjacent trees don't correlate
                    // (Terrain-based noise causes stripes of the same color because it changes slowly)
                    float noiseSeed1 = rowX * 13.7f + rowY * 97.3f + x * 31.1f;
                    float noiseSeed2 = rowX * 71.9f + rowY * 41.2f + y * 59.3f;
                    float noiseSeed3 = rowX * 23.1f + rowY * 67.7f;

                    // Large X and Y jitter completely breaks up the grid
                    float randX = PseudoRandom(noiseSeed1);
                    float randY = PseudoRandom(noiseSeed2);

                    float posX = randX * jitterRadius.X;
                    float posY = randY * jitterRadius.Y;

                    Vector2 position = new Vector2(rowX, rowY) + new Vector2(posX, posY);
                    // Seed color based on grid position so adjacent trees don't share exact same colors
                    int combinedSeed = (y * 21) + (x);
                    Color color = GetTreeColor(combinedSeed);

                    // Calculate scale once per tree (not per sub-quad)
                    float scale = 0.8f + PseudoRandom(noiseSeed3) * 0.4f;

                    treeDataList.Add(new TreeData
                    {
                        SortY = rowY, // Y-sorting uses grid Y
                        Position = position,
                        Color = color,
                        Scale = scale
                    });
                }
            }
        }

        // Y-Sorting is critical: 
        // Trees that are "higher up" on the screen (smaller Y) are drawn first, 
        // and trees "lower down" (larger Y) are drawn on top.
        treeDataList.Sort((a, b) => a.SortY.CompareTo(b.SortY));

        var quadMesh = new QuadMesh();
        // The quad is sized from the texture's pixel dimensions, then shrunk by the 0.015 instance
        // scale below.
        quadMesh.Size = Terra.CellSize.X / 8f * new Vector2(treeTexture.GetWidth(), treeTexture.GetHeight());

        var multiMesh = new MultiMesh();
        multiMesh.Mesh = quadMesh;
        multiMesh.TransformFormat = MultiMesh.TransformFormatEnum.Transform2D;
        multiMesh.UseColors = true;
        multiMesh.UseCustomData = true;
        // InstanceCount is set after the format flags, because Godot expects TransformFormat,
        // UseColors and UseCustomData to be fixed before instances are allocated.
        multiMesh.InstanceCount = treeDataList.Count;

        for (int i = 0; i < treeDataList.Count; i++)
        {
            TreeData treeData = treeDataList[i];                        
            var transform = Transform2D.Identity;
            // The negative Y scale flips the quad vertically.
            transform = transform.Scaled(new Vector2(0.015f,-0.015f) * treeData.Scale);
            transform.Origin = treeData.Position;            
            multiMesh.SetInstanceTransform2D(i, transform);
            // Instance index order is the draw order, which is why the list is sorted by SortY
            // beforehand.
            multiMesh.SetInstanceColor(i, treeData.Color);
        }

        // Positions are already in world coordinates, so the node sits at the origin.
        return new MultiMeshInstance2D
        {
            Name = $"Forest_{cell.X}_{cell.Y}",
            Multimesh = multiMesh,
            Texture = treeTexture,
            Position = Vector2.Zero
        };
    }

    private struct TreeData
    {
        public float SortY;
        public Vector2 Position;
        public Color Color;
        public float Scale;
    }

    /// <summary>
    /// Picks a seeded palette color and slightly varies its brightness and opacity.
    /// </summary>
    private Color GetTreeColor(float seed)
    {
        // Each call builds a new Random from the seed, so a given grid slot gets the same color on
        // every run; the seed is an integer here, and scaling it by a million can overflow int for
        // large seeds, which still stays deterministic.
        var rnd = new Random((int)(seed * 1000000));
        Color col = _treeColors[rnd.Next(0, _treeColors.Length)];
        // A factor in [-0.05, 0.05) pulls the color slightly toward or away from white, giving
        // small brightness changes.
        col = col.Lerp(Colors.White, (float)rnd.NextDouble() * 0.1f - 0.05f);
        // Moves the alpha toward 1 by up to 20%; palette colors parsed from six-digit hex are
        // already opaque.
        col = col.Lerp(new Color(col.R, col.G, col.B, 1), (float)rnd.NextDouble() * 0.2f);
        return col;
    }

    /// <summary>
    /// A fast, stable deterministic pseudo-random generator returning values in (-1, 1).
    /// </summary>
    private float PseudoRandom(float seed)
    {
        // Sine of a scaled seed times a large constant; C# % keeps the sign, so the result lies in
        // (-1, 1), and the same seed always gives the same value.
        return (Mathf.Sin(seed * 12.9898f + 78.233f) * 43758.5453f) % 1f;
    }

}
