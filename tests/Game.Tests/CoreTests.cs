/*
 * Checks three core pieces: CDouble arithmetic, comparison and rounding; the string serialization
 * helpers, through a small recursive Node type that round-trips itself; and the modal dialog,
 * toast and number input, driven through a PlayerRun script. The dialog check depends on the
 * static MainUi.CurrentPage, so it resets that value before playing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using Xunit;

namespace Game.Tests
{
    public class CoreTests
    {
        [Fact]
        public void CDoubleArithmeticAndInPlaceRounding()
        {
            CDouble a = 7;
            CDouble b = 2 + a / 2;
            CDouble alias = b;
            // b is 2 + 7 / 2 = 5.5. Round changes b in place, and alias reads 6 afterwards, so the
            // assignment above shares one instance rather than copying the value.
            b.Round();

            Assert.Equal(6, alias.Double);
            // int and double operands work on either side of the operators, and comparing a set
            // value with null gives not-equal.
            Assert.True(10 - a < 4 && a == 7.0 && a != null);
            // A value past the int range prints as plain digits, with no exponent.
            Assert.Equal("2500000000", ((CDouble) 2500000000).ToString());
            Assert.Equal(3, new CDouble(2.5).ToNextInt());
            // For 9 with the arguments 5 and 3 the result is 3; this pins the outcome when the
            // first argument is larger than the second.
            Assert.Equal(3, new CDouble(9).MinMax(5, 3).ToInt());
        }

        /// <summary>
        /// Minimal Serializer with a string, a recursive list of Nodes and an enum list, so nested
        /// lists and escaping can be checked without a real game type.
        /// </summary>
        private class Node : Serializer
        {
            public string Name = "";
            public List<Node> Children = new List<Node>();
            public List<Elements> Elements = new List<Elements>();

            public string Serialize()
            {
                StringBuilder sb = new StringBuilder();
                // The keys a, b and c must match the ones Deserialize reads back.
                sb.AppendValue("a", Name);
                sb.AppendList(Children, "b");
                sb.AppendList(Elements, "c");
                // The "Node" tag here must equal the tag Deserialize passes to
                // StringPartsFromBase64.
                return sb.ToString().ToBase64("Node");
            }

            public void Deserialize(string base64String)
            {
                string[] parts = base64String.StringPartsFromBase64("Node");
                Name = parts.getStringFromParts("a");
                // Empty entries are dropped, and each remaining child string is rebuilt through a
                // recursive Deserialize call.
                foreach (string child in parts.getListArrayFromParts("b").Where(x => x != ""))
                {
                    Node node = new Node();
                    node.Deserialize(child);
                    Children.Add(node);
                }

                // Enum values come back as integers and are cast to Elements.
                Elements = parts.getListArrayFromParts("c").Where(x => x != "").Select(x => (Elements) x.StringToInt()).ToList();
            }
        }

        [Fact]
        public void ConvRoundTripsNestedListsAndEscapedText()
        {
            // The leaf name holds ';', '\\', ':' and ',', two list levels deep, to check that
            // these characters survive the nesting.
            Node leaf = new Node { Name = "a;b\\c:d,e", Elements = { Elements.Fire, Elements.Wind } };
            // The second child is a default Node, which covers an empty name and an empty child
            // list.
            Node root = new Node { Name = "root", Children = { new Node { Name = "mid", Children = { leaf } }, new Node() } };

            Node copy = new Node();
            copy.Deserialize(root.Serialize());

            // Serializing the copy again gives the same string, so nothing was lost or reordered.
            Assert.Equal(root.Serialize(), copy.Serialize());
            Assert.Equal("a;b\\c:d,e", copy.Children[0].Children[0].Name);
            Assert.Equal(new[] { Elements.Fire, Elements.Wind }, copy.Children[0].Children[0].Elements);
            Assert.Empty(copy.Children[1].Children);
        }

        [Fact]
        public void DialogToastAndNumberInputAreDrawnOverThePageAndTheirButtonsWork()
        {
            string answer = null;
            int number = -1;
            // A page left open by another test would put its own text fields first.
            MainUi.CurrentPage = MainUi.Pages.None;
            PlayerRun.Run("click Play\n", player =>
            {
                GuiBase.ShowDialog("Question", "Sure?", () => answer = "yes", () => answer = "no");
                GuiBase.ShowToast("Saved!");
                // One frame is drawn so that the toast appears in Host.Controls.
                player.Execute("frames 1");
                Assert.Contains(UnityEngine.Hosting.Host.Controls, c => c.Kind == "Box" && c.Text == "Saved!");
                // No runs the second callback, so answer ends as "no".
                player.Execute("click No");

                GuiBase.ShowNumberInput("How many?", 5, 20, x => number = x.ToInt());
                player.Execute("frames 1");
                // Types 50 into the first text field that was drawn, which is the number input's
                // field.
                player.Execute("type " + UnityEngine.Hosting.Host.Controls.First(c => c.Kind == "TextField").Index + " 50");
                player.Execute("click OK");
            });

            Assert.Equal("no", answer);
            // The typed 50 reaches the callback as 20, the last number passed to ShowNumberInput.
            Assert.Equal(20, number);
        }
    }
}
