using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace ObriRex.Navigator
{
    /// <summary>
    /// Group collection class
    /// </summary>
    [Serializable]
    [Editor(typeof(GroupCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public class GroupCollection : CollectionBase
    {
        /// <summary>
        /// Reference to Navigator
        /// </summary>
        internal Navigator Navigator;
        /// <summary>
        /// Represents returned object not found for groups
        /// </summary>
        private Group m_oNull = new Group();

        /// <summary>
        /// Instantiates a new instance of GroupCollection class
        /// </summary>
        public GroupCollection()
        {
        }

        /// <summary>
        /// Instantiates a new instance of GroupCollection class
        /// </summary>
        /// <param name="oNavigator">Navigator containing the groups of the collection</param>
        public GroupCollection(Navigator oNavigator)
        {
            this.Navigator = oNavigator;
        }

        /// <summary>
        /// Instantiates a new instance of GroupColleciton class
        /// </summary>
        /// <param name="oCollection">The collection that will set the initial values of this collection</param>
        public GroupCollection(GroupCollection oCollection)
        {
            // No Navigator is set yet, so each copied group's Navigator ends up null and no add
            // notifications fire.
            AddRange(oCollection);
        }

        /// <summary>
        /// Instantiates a new instance of GroupColleciton class
        /// </summary>
        /// <param name="aItems">An array of group objects that will set the initial values of this collection</param>
        public GroupCollection(Group[] aItems)
        {
            // As above, the groups end up with a null Navigator.
            AddRange(aItems);
        }

        /// <summary>
        /// Reference to the null group object
        /// </summary>
        internal Group Null
        {
            get { return m_oNull; }
        }

        /// <summary>
        /// Indexer class, returns group at index
        /// </summary>
        public Group this[int index]
        {
            // The setter goes straight to the list: no duplicate check, no Navigator assignment
            // and no add or remove notification, unlike Add and Remove.
            get { return (Group)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds a group to the list given the group name
        /// </summary>
        /// <param name="sGroupName">The name of the group to add</param>
        /// <returns>Returns the group object just created</returns>
        public Group Add(string sGroupName)
        {
            Group oGroup = new Group(this.Navigator);
            oGroup.Text = sGroupName;
            this.Add(oGroup);
            return oGroup;
        }

        /// <summary>
        /// Adds a group to the list given a group object
        /// </summary>
        /// <param name="value">The group object to add to the collection</param>
        public int Add(Group value)
        {
            // Duplicates are found with List.Contains, which compares with Equals. In design mode
            // the existing index is returned and nothing changes; at run time, or with no
            // navigator, it throws.
            if (List.Contains(value) == true)
            {
				if (Navigator != null && Navigator.IsDesignMode == true)
				{
					return List.IndexOf(value);
				}
				else
				{
					throw new Exception("Group is already in collection.");
				}
            }
            if (value.Navigator == null)
            {
                value.Navigator = this.Navigator;
            }
            // List.Add runs OnInsert, which sets the group's Navigator to this collection's
            // Navigator whatever it was before.
            int nAdded = List.Add(value);
            // Order is repaint request, then GroupAdded only when CanFireNodeEvent allows, then
            // RecalcLayout. Handlers see the group already in the list, before layout is
            // recalculated.
            if (this.Navigator != null)
            {
                this.Navigator.Invalidate();
                if (this.Navigator.CanFireNodeEvent == true)
                {
                    this.Navigator.InvokeGroupAdded(value);
                }
                this.Navigator.RecalcLayout();
            }
            return nAdded;
        }

        /// <summary>
        /// Adds a range of groups to the collection given an array of group objects
        /// </summary>
        /// <param name="value">The array of group objects to add to the collection</param>
        public void AddRange(Group[] value)
        {
            // Each group goes through Add, so a run-time duplicate throws part way and leaves the
            // earlier groups added. A null array throws NullReferenceException.
            foreach (Group oGroup in value)
            {
                this.Add(oGroup);
            }
        }

        /// <summary>
        /// Adds a range of groups to the collection given another group collection object
        /// </summary>
        /// <param name="value">The group collection object to add to the collection</param>
        public void AddRange(GroupCollection value)
        {
            // If value is this collection, every item is already present. At run time the first
            // Add throws; in design mode nothing changes.
            foreach (Group oGroup in value)
            {
                this.Add(oGroup);
            }
        }

        /// <summary>
        /// Adds a range of groups to the collection given an array of group names
        /// </summary>
        /// <param name="aGroups">The array of group names to add to the collection</param>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public void AddRange(string[] aGroups)
        {
            // Each name makes a new Group, so repeated names give separate groups and never hit
            // the duplicate check.
            foreach (string sGroup in aGroups)
            {
                this.Add(sGroup);
            }
        }

        /// <summary>
        /// Checks if a group object exists in the collection
        /// </summary>
        /// <param name="value">The group to look for</param>
        /// <returns>Returns true if the group to look for exists</returns>
        public bool Contains(Group value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Copies the collection to an array given a starting index
        /// </summary>
        /// <param name="array">The array to copy to</param>
        /// <param name="index">The starting index</param>
        public void CopyTo(Group[] array, int index)
        {
            List.CopyTo(array, index);
        }

        /// <summary>
        /// Returns the index of the group
        /// </summary>
        /// <param name="value">The group object to look for</param>
        /// <returns>Index of the group</returns>
        public int IndexOf(Group value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Inserts a group
        /// </summary>
        /// <param name="index">Index where to insert</param>
        /// <param name="value">Group to insert</param>
        public void Insert(int index, Group value)
        {
            // Unlike Add, this throws on a duplicate even in design mode, fires GroupAdded without
            // checking CanFireNodeEvent and does not call RecalcLayout.
            if (List.Contains(value) == true)
            {
                throw new Exception("Group is already in collection.");
            }
            if (value.Navigator == null)
            {
                value.Navigator = this.Navigator;
            }
            // An index below 0 or above Count throws ArgumentOutOfRangeException before any
            // notification. OnInsert sets the Navigator here too.
            List.Insert(index, value);
            if (this.Navigator != null)
            {
                this.Navigator.Invalidate();
				this.Navigator.InvokeGroupAdded(value);
            }
        }

        /// <summary>
        /// Returns a new group collection enumerator
        /// </summary>
        /// <returns>A new group collection enumerator</returns>
        public new GroupEnumerator GetEnumerator()
        {
            // Hides CollectionBase.GetEnumerator, so foreach on a GroupCollection variable yields
            // Group items. Through IList or IEnumerable the base enumerator is used.
            return new GroupEnumerator(this);
        }

        /// <summary>
        /// Removes a group from the collection
        /// </summary>
        /// <param name="value">Group to remove</param>
        public void Remove(Group value)
        {
            // CollectionBase throws ArgumentException when the group is not in the list, so no
            // notification follows. GroupRemoved fires here without the CanFireNodeEvent check
            // that RemoveAt makes.
            List.Remove(value);
            if (this.Navigator != null)
            {
                this.Navigator.Invalidate();
                this.Navigator.InvokeGroupRemoved(value);
                // Selection is cleared only for the same instance, and only after handlers have
                // run.
                if (object.ReferenceEquals(this.Navigator.SelectedGroup, value) == true)
                {
                    this.Navigator.SetSelectedGroup(null);
                }
            }
            // A removed group is no longer selected, so its panel is hidden and Draw does not show
            // it again. A group that Group.MoveUp and the like take out and put back, with
            // CanFireNodeEvent false, keeps both.
            if (this.Navigator == null || this.Navigator.CanFireNodeEvent == true)
            {
                if (value.Panel != null)  value.Panel.Hide();
                value.ClearSelection();
            }
        }

        /// <summary>
        /// Removes a group at an index
        /// </summary>
        /// <param name="nIndex">The index from where to remove</param>
        public void RemoveAt(int nIndex)
        {
            // Read before removal, because afterwards the index names another group or is out of
            // range.
            Group oGroup = List[nIndex] as Group;
            List.RemoveAt(nIndex);
            if (this.Navigator != null)
            {
                this.Navigator.Invalidate();
                if (this.Navigator.CanFireNodeEvent == true)
                {
                    this.Navigator.InvokeGroupRemoved(oGroup);
                }
                if (object.ReferenceEquals(this.Navigator.SelectedGroup, oGroup) == true)
                {
                    this.Navigator.SetSelectedGroup(null);
                }
            }
            // As in Remove, the removed group's panel is hidden and it is no longer selected.
            if (oGroup.Panel != null)  oGroup.Panel.Hide();
            oGroup.ClearSelection();
        }

        /// <summary>
        /// Clears the collection
        /// </summary>
        public void Clear()
        {
            // This hides CollectionBase.Clear; a call through a CollectionBase or IList reference
            // runs the base Clear, which skips each group's Remove and the selection reset. It
            // works on a copy so the loop is not disturbed if a group's Remove changes this list.
            Group[] aGroups = ToGroupArray();
            for (int i = 0; i <= aGroups.Length - 1; i++)
            {
                aGroups[i].Remove();
            }
            if (this.Navigator != null)
            {
                // Selection is reset even when the collection was already empty.
                this.Navigator.SetSelectedGroup(null);
                this.Navigator.Invalidate();
            }
        }

        /// <summary>
        /// Converts the collection to an array of groups
        /// </summary>
        /// <returns>Array of groups</returns>
        public Group[] ToGroupArray()
        {
            Group[] aGroups = new Group[List.Count];
            List.CopyTo(aGroups, 0);
            return aGroups;
        }

        /// <summary>
        /// Sets all group styles for all groups in collection
        /// </summary>
        /// <param name="Style">The group style</param>
        public void SetGroupsStyle(GroupStyle Style)
        {
            foreach (Group oGroup in List)
            {
                oGroup.GroupStyle = Style;
            }
        }

        /// <summary>
        /// Sets UseDefaultStyle for all groups in collection
        /// </summary>
        /// <param name="UseDefaultStyle">UseDefaultStyle for all groups in collection</param>
        public void SetGroupsUseDefaultStyle(bool UseDefaultStyle)
        {
            foreach (Group oGroup in List)
            {
                oGroup.UseDefaultStyle = UseDefaultStyle;
            }
        }

        /// <summary>
        /// Sets tag for all groups in collection
        /// </summary>
        /// <param name="Tag">The tag to set for all groups</param>
        public void SetGroupsTag(object Tag)
        {
            foreach (Group oGroup in List)
            {
                oGroup.Tag = Tag;
            }
        }

        /// <summary>
        /// Sets image for all groups in collection
        /// </summary>
        /// <param name="Image">The image to set for all groups</param>
        public void SetGroupsImage(System.Drawing.Image Image)
        {
            foreach (Group oGroup in List)
            {
                oGroup.Image = Image;
            }
        }

        /// <summary>
        /// Sets image index for all groups in collection
        /// </summary>
        /// <param name="ImageIndex">The image index to set for all groups</param>
        public void SetGroupsImageIndex(int ImageIndex)
        {
            foreach (Group oGroup in List)
            {
                oGroup.ImageIndex = ImageIndex;
            }
        }

        /// <summary>
        /// Sets context menu for all groups in collection
        /// </summary>
        /// <param name="ContextMenu">The context menu to set for all groups</param>
        public void SetGroupsContextMenu(System.Windows.Forms.ContextMenu ContextMenu)
        {
            foreach (Group oGroup in List)
            {
                oGroup.ContextMenu = ContextMenu;
            }
        }

        /// <summary>
        /// Sets context menu source for all groups in collection
        /// </summary>
        /// <param name="ContextMenuSource">The context menu source to set for all groups</param>
        public void SetGroupsContextMenuSource(ContextMenuSource ContextMenuSource)
        {
            foreach (Group oGroup in List)
            {
                oGroup.ContextMenuSource = ContextMenuSource;
            }
        }

        /// <summary>
        /// On set implementation
        /// </summary>
        /// <param name="index"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            base.OnSet(index, oldValue, newValue);
        }

        /// <summary>
        /// On insert implementation
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        protected override void OnInsert(int index, object value)
        {
            if (value != null)
            {
                Group oGroup = (Group)value;
                // Overwrites any Navigator the group already had, so after Add or Insert a group
                // always points at this collection's Navigator, possibly null.
                oGroup.Navigator = this.Navigator;
            }
            base.OnInsert(index, value);
        }

        /// <summary>
        /// On clear implementation
        /// </summary>
        protected override void OnClear()
        {
            base.OnClear();
        }

        /// <summary>
        /// On remove implementation
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        protected override void OnRemove(int index, object value)
        {
            base.OnRemove(index, value);
        }

        /// <summary>
        /// On validate implementation
        /// </summary>
        /// <param name="value"></param>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
        }

        /// <summary>
        /// Parent navigator
        /// </summary>
        public Navigator Parent
        {
            get { return this.Navigator; }
            // Changing the parent affects only groups added afterwards. Groups already in the list
            // keep their Navigator.
            set { this.Navigator = value; }
        }
    }

    /// <summary>
    /// Group collection editor used in design mode
    /// </summary>
    internal class GroupCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// Initialises a new instance of GroupCollectionEditor class
        /// </summary>
        public GroupCollectionEditor()
            : base(typeof(GroupCollection))
        {
        }

        /// <summary>
        /// Gets collection items
        /// </summary>
        /// <param name="editValue">Collection to edit</param>
        /// <returns>Collection items</returns>
        protected override object[] GetItems(object editValue)
        {
            // Copies into a new array so the editor works on its own list until SetItems applies
            // it.
            GroupCollection oCollection = (GroupCollection)editValue;
            Group[] aGroups = new Group[oCollection.Count];
            if (oCollection.Count > 0)
            {
                oCollection.CopyTo(aGroups, 0);
            }
            return aGroups;
        }

        /// <summary>
        /// Sets collection items after editor zapped them
        /// </summary>
        /// <param name="editValue">Collection to edit</param>
        /// <param name="value">Items</param>
        /// <returns>Collection with the items added</returns>
        protected override object SetItems(object editValue, object[] value)
        {
            GroupCollection oCollection = (GroupCollection)editValue;
            // Every edit clears and re-adds all groups, so the selected group is reset and add
            // notifications fire again for groups that were kept. The same collection instance is
            // returned.
            oCollection.Clear();
            foreach (System.Object item in value)
            {
                oCollection.Add((Group)item);
            }
            return oCollection;
        }
    }
}
