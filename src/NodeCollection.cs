using System;
using System.Collections;

namespace ObriRex.Navigator
{
    /// <summary>
    /// Node collection class
    /// </summary>
    [Serializable]
    public class NodeCollection : CollectionBase
    {
        /// <summary>
        /// Group owning the collection; null when a node owns it
        /// </summary>
        private Group m_oGroup;
        /// <summary>
        /// Node owning the collection; null for the top-level nodes of a group
        /// </summary>
        private Node m_oParentNode;

        /// <summary>
        /// Instantiates a new instance of NodeCollection class holding the top-level nodes of a group
        /// </summary>
        /// <param name="oGroup">Group containing the nodes of the collection</param>
        public NodeCollection(Group oGroup)
        {
            m_oGroup = oGroup;
        }

        /// <summary>
        /// Instantiates a new instance of NodeCollection class holding the child nodes of a node
        /// </summary>
        /// <param name="oParentNode">Node containing the nodes of the collection</param>
        public NodeCollection(Node oParentNode)
        {
            m_oParentNode = oParentNode;
        }

        /// <summary>
        /// Node owning the collection, null for the top-level nodes of a group
        /// </summary>
        internal Node ParentNode
        {
            get { return m_oParentNode; }
            set { m_oParentNode = value; }
        }

        /// <summary>
        /// Group of the nodes in the collection
        /// </summary>
        private Group OwnerGroup
        {
            get { return (m_oParentNode != null) ? m_oParentNode.Group : m_oGroup; }
        }

        /// <summary>
        /// Navigator of the nodes in the collection
        /// </summary>
        private Navigator OwnerNavigator
        {
            get
            {
                if (m_oParentNode != null)
                {
                    return m_oParentNode.GetNavigator();
                }
                return (m_oGroup != null) ? m_oGroup.Navigator : null;
            }
        }

        /// <summary>
        /// Indexer class, returns node at index
        /// </summary>
        public Node this[int index]
        {
            get { return (Node)List[index]; }
        }

        /// <summary>
        /// Adds a node to the collection
        /// </summary>
        /// <param name="value">The node object to add to the collection</param>
        /// <returns>Index of the node in the collection</returns>
        public int Add(Node value)
        {
            // Adding a node that is already in the collection changes nothing: the Parent setter,
            // the designer and the callers of Add may each attach the same node.
            if (List.Contains(value) == true)
            {
                return List.IndexOf(value);
            }
            AttachNode(value);
            int nIndex;
            int nOrder = value.m_nCollectionOrder;
            if (value.NodeMoving || nOrder < 0 || IsOrderTaken(nOrder))
            {
                // A new or moved node goes to the end and takes the next order.
                value.m_nCollectionOrder = GetMaxOrder() + 1;
                nIndex = List.Add(value);
            }
            else
            {
                // A node with a preset order (deserialized _Order) goes before the first node with
                // a larger order, so the list order follows _Order whatever the attach order.
                nIndex = List.Count;
                for (int i = 0; i <= List.Count - 1; i++)
                {
                    if (this[i].m_nCollectionOrder > nOrder)
                    {
                        nIndex = i;
                        break;
                    }
                }
                List.Insert(nIndex, value);
            }
            Navigator oNavigator = OwnerNavigator;
            if (oNavigator != null)
            {
                oNavigator.Invalidate();
                oNavigator.InvokeNodeAdded(value);
            }
            return nIndex;
        }

        /// <summary>
        /// Adds a range of nodes to the collection given an array of node objects
        /// </summary>
        /// <param name="value">The array of node objects to add to the collection</param>
        public void AddRange(Node[] value)
        {
            foreach (Node oNode in value)
            {
                this.Add(oNode);
            }
        }

        /// <summary>
        /// Checks if a node object exists in the collection
        /// </summary>
        /// <param name="value">The node to look for</param>
        /// <returns>Returns true if the node exists in the collection</returns>
        public bool Contains(Node value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Returns the index of the node
        /// </summary>
        /// <param name="value">The node object to look for</param>
        /// <returns>Index of the node, -1 if not found</returns>
        public int IndexOf(Node value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Inserts a node
        /// </summary>
        /// <param name="index">Index where to insert</param>
        /// <param name="value">Node to insert</param>
        public void Insert(int index, Node value)
        {
            AttachNode(value);
            List.Insert(index, value);
            // The orders follow the list, because child nodes are painted by their order.
            Renumber();
            Navigator oNavigator = OwnerNavigator;
            if (oNavigator != null)
            {
                oNavigator.Invalidate();
                oNavigator.InvokeNodeAdded(value);
            }
        }

        /// <summary>
        /// Removes a node from the collection
        /// </summary>
        /// <param name="value">Node to remove</param>
        public void Remove(Node value)
        {
            // CollectionBase throws ArgumentException when the node is not in the list. Parent and
            // Group of the node are kept; the callers attach it again where they need it.
            List.Remove(value);
            // The removed node forgets its order, so adding it elsewhere appends it.
            value.m_nCollectionOrder = -1;
            Renumber();
            Navigator oNavigator = OwnerNavigator;
            if (oNavigator != null)
            {
                oNavigator.Invalidate();
                oNavigator.InvokeNodeRemoved(value);
                // The selection is cleared when the node or one of its descendants is selected.
                Node oSelected = oNavigator.m_oSelectedNode;
                if (oSelected != null && (object.ReferenceEquals(oSelected, value) || value.IsSomeParent(oSelected)))
                {
                    oNavigator.SetSelectedNode(null);
                }
            }
        }

        /// <summary>
        /// Removes a node at an index
        /// </summary>
        /// <param name="nIndex">The index from where to remove</param>
        public new void RemoveAt(int nIndex)
        {
            Remove(this[nIndex]);
        }

        /// <summary>
        /// Clears the collection
        /// </summary>
        public new void Clear()
        {
            // Hides CollectionBase.Clear so every node goes through Remove. It works on a copy so
            // the loop is not disturbed by the removals.
            foreach (Node oNode in ToNodeArray())
            {
                Remove(oNode);
            }
        }

        /// <summary>
        /// Converts the collection to an array of nodes
        /// </summary>
        /// <returns>Array of nodes</returns>
        public Node[] ToNodeArray()
        {
            Node[] aNodes = new Node[List.Count];
            List.CopyTo(aNodes, 0);
            return aNodes;
        }

        /// <summary>
        /// Returns the nodes in display order: by collection order, or by text when the navigator
        /// is sorted
        /// </summary>
        /// <returns>Array of nodes</returns>
        internal Node[] GetNodesCollectionSorted()
        {
            Node[] aNodes = ToNodeArray();
            Navigator oNavigator = OwnerNavigator;
            if (oNavigator != null && oNavigator.Sorted)
            {
                Array.Sort(aNodes);
                return aNodes;
            }
            // An unset order (-1) counts as the node's index, as the painter does.
            int[] aOrders = new int[aNodes.Length];
            for (int i = 0; i <= aNodes.Length - 1; i++)
            {
                aOrders[i] = (aNodes[i].m_nCollectionOrder < 0) ? i : aNodes[i].m_nCollectionOrder;
            }
            Array.Sort(aOrders, aNodes);
            return aNodes;
        }

        /// <summary>
        /// Points the node at the owner of this collection
        /// </summary>
        /// <param name="oNode">Node being added</param>
        private void AttachNode(Node oNode)
        {
            oNode.SetParent(m_oParentNode);
            Group oGroup = OwnerGroup;
            if (oGroup != null)
            {
                oNode.Group = oGroup;
            }
            Navigator oNavigator = OwnerNavigator;
            if (oNavigator != null)
            {
                oNode.Navigator = oNavigator;
            }
        }

        /// <summary>
        /// Sets the collection order of every node to its index
        /// </summary>
        private void Renumber()
        {
            for (int i = 0; i <= List.Count - 1; i++)
            {
                this[i].m_nCollectionOrder = i;
            }
        }

        /// <summary>
        /// Checks if a node of the collection already has the order
        /// </summary>
        /// <param name="nOrder">Order to look for</param>
        /// <returns>True if the order is taken</returns>
        private bool IsOrderTaken(int nOrder)
        {
            foreach (Node oNode in List)
            {
                if (oNode.m_nCollectionOrder == nOrder)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the largest collection order, -1 when the collection is empty
        /// </summary>
        /// <returns>The largest order</returns>
        private int GetMaxOrder()
        {
            int nMax = -1;
            foreach (Node oNode in List)
            {
                nMax = Math.Max(nMax, oNode.m_nCollectionOrder);
            }
            return nMax;
        }
    }
}
