// Replacement for IntervalTreeLib's IntervalTree and Interval: a centred interval tree that finds the intervals holding a point.
using System;
using System.Collections.Generic;
using System.Linq;

namespace IntervalTreeLib
{
    public class Interval<T, D> where D : IComparable<D>
    {
        public D Start { get; set; }
        public D End { get; set; }
        public T Data { get; set; }

        public Interval(D start, D end, T data)
        {
            Start = start;
            End = end;
            Data = data;
        }

        public bool Contains(D time, ContainConstrains constraint)
        {
            int fromStart = time.CompareTo(Start), toEnd = time.CompareTo(End);
            switch (constraint)
            {
                case ContainConstrains.IncludeStart: return fromStart >= 0 && toEnd < 0;
                case ContainConstrains.IncludeEnd: return fromStart > 0 && toEnd <= 0;
                case ContainConstrains.IncludeStartAndEnd: return fromStart >= 0 && toEnd <= 0;
                default: return fromStart > 0 && toEnd < 0;
            }
        }
    }

    public class IntervalTree<T, D> where D : IComparable<D>
    {
        readonly List<Interval<T, D>> intervals = new List<Interval<T, D>>();
        Node head;
        bool inSync = true;

        // In the order they were added.
        public List<Interval<T, D>> Intervals { get { return intervals; } }

        public void AddInterval(D begin, D end, T data)
        {
            intervals.Add(new Interval<T, D>(begin, end, data));
            inSync = false;
        }

        public void Build()
        {
            head = Node.Create(this, Enumerable.Range(0, intervals.Count).ToList());
            inSync = true;
        }

        // The intervals holding the point, ends excluded, in the order they were added; built first if intervals came since.
        public List<Interval<T, D>> GetIntervals(D time)
        {
            if (!inSync) Build();
            var found = new List<int>();
            if (head != null) head.Stab(time, ContainConstrains.None, found);
            found.Sort();
            return found.Select(i => intervals[i]).ToList();
        }

        D Low(int i) { var v = intervals[i]; return v.Start.CompareTo(v.End) <= 0 ? v.Start : v.End; }
        D High(int i) { var v = intervals[i]; return v.Start.CompareTo(v.End) <= 0 ? v.End : v.Start; }

        // The intervals that hold the centre, sorted by low and by high end, and the subtrees of those wholly below and above it.
        class Node
        {
            IntervalTree<T, D> tree;
            D center;
            List<int> byLow, byHighDescending;
            Node left, right;

            public static Node Create(IntervalTree<T, D> tree, List<int> members)
            {
                if (members.Count == 0) return null;
                var ends = members.Select(tree.Low).Concat(members.Select(tree.High)).OrderBy(d => d).ToList();
                var node = new Node { tree = tree, center = ends[ends.Count / 2] };
                var below = members.Where(i => tree.High(i).CompareTo(node.center) < 0).ToList();
                var above = members.Where(i => tree.Low(i).CompareTo(node.center) > 0).ToList();
                var here = members.Except(below).Except(above).ToList();
                node.byLow = here.OrderBy(tree.Low).ToList();
                node.byHighDescending = here.OrderByDescending(tree.High).ToList();
                node.left = Create(tree, below);
                node.right = Create(tree, above);
                return node;
            }

            public void Stab(D time, ContainConstrains constraint, List<int> found)
            {
                int side = time.CompareTo(center);
                if (side <= 0)
                {
                    foreach (var i in byLow)
                    {
                        if (tree.Low(i).CompareTo(time) > 0) break;
                        if (tree.intervals[i].Contains(time, constraint)) found.Add(i);
                    }
                    if (side < 0 && left != null) left.Stab(time, constraint, found);
                }
                else
                {
                    foreach (var i in byHighDescending)
                    {
                        if (tree.High(i).CompareTo(time) < 0) break;
                        if (tree.intervals[i].Contains(time, constraint)) found.Add(i);
                    }
                    if (right != null) right.Stab(time, constraint, found);
                }
            }
        }
    }
}
