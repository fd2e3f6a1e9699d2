// Stand-in for the Unity engine: a line's points and colours, with nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LineRenderer : Component
    {
        private Vector3[] positions = new Vector3[0];
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index) => positions[index];

        public int GetPositions(Vector3[] target)
        {
            int count = Math.Min(target.Length, positions.Length);
            Array.Copy(positions, target, count);
            return count;
        }

        // Ramer-Douglas-Peucker: drops the points within tolerance of the simplified line, keeping both ends.
        public void Simplify(float tolerance)
        {
            if (positions.Length < 3)
            {
                return;
            }
            List<Vector3> kept = new List<Vector3> { positions[0] };
            Reduce(0, positions.Length - 1, tolerance, kept);
            positions = kept.ToArray();
        }

        private void Reduce(int first, int last, float tolerance, List<Vector3> kept)
        {
            int farthest = first;
            float distance = 0;
            for (int i = first + 1; i < last; i++)
            {
                float d = Vector2.SegmentDistance(positions[i], positions[first], positions[last]);
                if (d > distance)
                {
                    distance = d;
                    farthest = i;
                }
            }
            if (distance > tolerance)
            {
                Reduce(first, farthest, tolerance, kept);
                Reduce(farthest, last, tolerance, kept);
            }
            else
            {
                kept.Add(positions[last]);
            }
        }

        internal override Component Copy()
        {
            LineRenderer copy = (LineRenderer)base.Copy();
            copy.positions = (Vector3[])positions.Clone();
            return copy;
        }
    }
}
