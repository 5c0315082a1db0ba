/*
 * Builds a flat set of weighted points in the x-y plane, either a rectangle with half-weight edges
 * or a disc whose weight falls off toward its rim. Both constructors delegate to generateStencil,
 * which stores the final sizes and fills area. StencilDrawProperty pairs a stencil with draw
 * settings, and StencilPoint pairs a position with its weight.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stencil
    {
        public enum shape {
            Circle,
            Rectangle,
            Square
        }

        public int length;
        public int width;
        
        /// <summary>
        /// StencilPoint does not override equality, so the set compares by reference and each Add
        /// inserts a new entry.
        /// </summary>
        public HashSet<StencilPoint> area = new HashSet<StencilPoint>();

        public Stencil(int length, int width, bool yCentered = false) {
            generateStencil(shape.Rectangle, length, width, yCentered);
        }

        /// <summary>
        /// The radius is rounded before use, so 2.6 gives a disc of radius 3.
        /// </summary>
        public Stencil(float radius = 0, bool yCentered = true) {
            int rounded = Mathf.RoundToInt(radius);
            generateStencil(shape.Circle, rounded, rounded, yCentered);
        }

        private void generateStencil(shape shape, int length, int width, bool yCentered = false) {
            float influence = 1;
            // A zero size is raised to 1 so the loops always produce points; negative sizes are
            // not changed.
            if (length == 0) {
                length = 1;
            }
            if (width == 0) {
                width = 1;
            }
            this.length = length;
            this.width = width;
            int yMove = 0;
            // With yCentered, j runs from -width to width; otherwise it runs from 0 to 2*width.
            // Since i always runs from -length to length, a length of 2 gives 5 columns.
            if (yCentered) {
                yMove = -width;
            }
            for (int i = -length; i <= length; i++) {
                for (int j = yMove; j <= width * 2 + yMove; j++) {
                    if (shape == shape.Rectangle) {
                        //outlines
                        if (i == -length || i == length || j == yMove || j == width * 2 + yMove) {
                            influence = 0.5f;
                        }
                        else {
                            influence = 1;
                        }
                        area.Add(new StencilPoint(new Vector3(i, j), influence));
                    }
                    else if (shape == shape.Circle) {
                        float distanceToCenter = Vector3.Magnitude(new Vector3Int(i,j, 0));
                        // Only points strictly inside the radius are kept, weighted
                        // clamp01((length - d) / length * 1.3). For length 3, point (1,1) has d ≈
                        // 1.414, giving about 0.687; the centre gives 1.3, clamped to 1. When
                        // yCentered is false, j starts at 0, so only the upper half of the disc is
                        // kept.
                        if (distanceToCenter < length) {
                            area.Add(new StencilPoint(new Vector3(i,j), Mathf.Clamp01((((length) - distanceToCenter)/(length)) *1.3f)));
                        }
                    }
                    
                }
            }
        }
    }
    public class StencilDrawProperty
    {
        public Stencil stencil;
        public byte amount;
        public bool add;
        public float reach;
        public byte material;
        public bool overrideMaterial;
        public StencilDrawProperty(Stencil stencil, byte amount, bool add, float reach, byte material, bool overrideMaterial) {
            this.stencil = stencil;
            this.amount = amount;
            this.add = add;
            this.reach = reach;
            this.material = material;
            this.overrideMaterial = overrideMaterial;
        }
    }
    public class StencilPoint {
        public Vector3 position;
        public float influence = 0;

        public StencilPoint(Vector3 position, float influence) {
            this.position = position;
            this.influence = influence;
        }
    }
