/*
 * Tree node that wraps a Revit element and keeps its child nodes in the order AddChild appends
 * them.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Busbar_2019_2020_2021.EasyBusbarEntegration
{
    public class Node
    {
        public Element Element { get; set; }
        public List<Node> Children { get; set; } = new List<Node>();

        public Node(Element element)
        {
            Element = element;
        }

        public void AddChild(Node child)
        {
            Children.Add(child);
        }
    }
}
