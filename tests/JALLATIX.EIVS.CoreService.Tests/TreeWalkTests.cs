/*
 * Tests the SystemUtils tree walks on the small tree A(B(D), C). Nodes carry parent links and
 * leaves have their own type, so upward walks and type filters can be checked. Names joins the
 * visited names into one string, so each order compares as a single value.
 */
using System.Collections.Generic;
using System.Linq;
using JALLATIX.EIVS.CoreService.Utils;
using Xunit;

namespace JALLATIX.EIVS.CoreService.Tests
{
    public class TreeWalkTests
    {
        public class Node
        {
            public string Name;
            public Node Parent;
            public List<Node> Children = new List<Node>();

            /// <summary>
            /// Each child gets this node as Parent, which CheckParentRecursion follows upward.
            /// </summary>
            public Node(string name, params Node[] children)
            {
                Name = name;
                foreach (var child in children)
                {
                    child.Parent = this;
                    Children.Add(child);
                }
            }
        }

        /// <summary>
        /// Only C and D use this type, so a Leaf type argument picks out just those two.
        /// </summary>
        public class Leaf : Node
        {
            public Leaf(string name) : base(name) { }
        }

        // A(B(D), C)
        static Node Tree()
        {
            return new Node("A", new Node("B", new Leaf("D")), new Leaf("C"));
        }

        static string Names(IEnumerable<Node> nodes)
        {
            return string.Concat(nodes.Select(n => n.Name));
        }

        [Fact]
        public void RecursionActionVisitsAndStops()
        {
            var visited = new List<Node>();
            // Visiting level by level gives ABCD and a count of 4.
            Assert.Equal(4, SystemUtils.RecursionAction(new[] { Tree() }, n => n.Children, null, new System.Action<Node>(visited.Add)));
            Assert.Equal("ABCD", Names(visited));

            visited.Clear();
            // Returning false at B keeps D from being visited, while C, on B's level, still is:
            // ABC, count 3.
            Assert.Equal(3, SystemUtils.RecursionAction(new[] { Tree() }, n => n.Children, null, n => { visited.Add(n); return n.Name != "B"; }));
            Assert.Equal("ABC", Names(visited));
            // A third argument that is false for every node leaves only the root counted.
            Assert.Equal(1, SystemUtils.RecursionAction(new[] { Tree() }, n => n.Children, n => false, n => true));
        }

        [Fact]
        public void GetChilrenRecursionFiltersWhatItYields()
        {
            // The filter only limits what is yielded: B is left out, but its child D still
            // appears.
            Assert.Equal("ACD", Names(SystemUtils.GetChilrenRecursion(new[] { Tree() }, n => n.Children, n => n.Name != "B")));
            Assert.Equal("CD", Names(SystemUtils.GetChilrenRecursion<Node, Leaf>(new[] { Tree() }, n => n.Children, null)));
            Assert.Equal("D", Names(SystemUtils.GetChilrenRecursion<Node, Leaf>(new[] { Tree() }, n => n.Children, l => l.Name == "D")));
        }

        [Fact]
        public void ParentAndAntiRecursiveWalks()
        {
            var root = Tree();
            var d = root.Children[0].Children[0];
            Assert.True(SystemUtils.CheckParentRecursion(root, d, n => n.Parent, (r, n) => r == n));
            // C is not an ancestor of D, so the upward walk from D never meets it.
            Assert.False(SystemUtils.CheckParentRecursion(root.Children[1], d, n => n.Parent, (r, n) => r == n));

            Assert.Same(d, SystemUtils.AntiRecursiveFind(root, n => n.Children, n => n.Name == "D"));
            Assert.Null(SystemUtils.AntiRecursiveFind(root, n => n.Children, n => n.Name == "X"));

            var visited = new List<Node>();
            SystemUtils.AntiRecursive(root, n => n.Children, visited.Add);
            // ACBD is a last-in, first-out order: A's children go in as B then C, so C comes out
            // first, then B, then B's child D.
            Assert.Equal("ACBD", Names(visited));

            var paths = new List<string>();
            SystemUtils.AntiRecursive<string, Node>("", p => { paths.Add(p); return p.Length < 2 ? new[] { root, d } : null; }, (p, n) => p + n.Name);
            // Starting from "", each path adds path+"A" and then path+"D" while it is shorter than
            // 2, and the last one added is taken first. That gives "", "D", "DD", "DA", "A", "AD",
            // "AA".
            Assert.Equal(new[] { "", "D", "DD", "DA", "A", "AD", "AA" }, paths);
        }
    }
}
