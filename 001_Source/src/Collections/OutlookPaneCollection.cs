using System;
using System.Collections;
using System.Windows.Forms;
using ZendeTro.OutlookPanes;

namespace ZendeTro.OutlookPanes.Collections
{
	/// <summary>
	/// Collection of OutlookPane objects that can be manually built from multiple Outlookpanes-Controls
	/// </summary>
	public class OutlookPaneCollection : CollectionBase
	{
    /// <summary>
    /// adds a new OutlookPane
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public OutlookPane Add(OutlookPane value) 
    {
      // Goes through List rather than InnerList so the CollectionBase validation hooks run; the
      // default validation rejects null with ArgumentNullException.
      this.List.Add(value);
      return value;
    }
    public void AddRange(OutlookPane[] values)
    {
      // Panes are added in array order; if one throws, the earlier ones stay in the collection.
      foreach(OutlookPane pane in values) Add(pane);
    }
    /// <summary>
    /// removes an item
    /// </summary>
    /// <param name="value"></param>
    public void Remove(OutlookPane value) 
    {
      this.List.Remove(value);
    }
    /// <summary>
    /// inserts an item at a certain index
    /// <param name="index"></param>
    /// <param name="value"></param>
    /// </summary>
    public void Insert(int index, OutlookPane value) 
    {
      this.List.Insert(index, value);
    }
    /// <summary>
    /// returns whether a OutlookPane is in the collection or not
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool Contains(OutlookPane value) 
    {
      return this.List.Contains(value);
    }

    /// <summary>
    /// Access by index
    /// </summary>
    public OutlookPane this[int index] 
    {
      get{
	      // Yields null rather than throwing when the stored item is not an OutlookPane.
	      return this.List[index] as OutlookPane;
      }
    }
    /// <summary>
    /// Access by title
    /// </summary>
    public OutlookPane this[string title] 
    {
      get {
        // Case-sensitive match. The first pane with the title wins, and null means none matched.
        foreach(OutlookPane pane in InnerList) {
          if(pane.Title==title)
            return pane;
        }
        return null;
      }
    }

    /// <summary>
    /// returns the index of a given OutlookPane
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public int IndexOf(OutlookPane value) 
    {
      return this.List.IndexOf(value);
    }
  }

  /// <summary>
  /// This collection will build the whole collection
  /// from the children control collection
  /// and is mainly used by the classes of the OutlookPanes assembly
  /// </summary>
  public class OutlookPaneCollectionFromControlCollection : IList {
    #region private vars
    private OutlookPanesControl owner;
    #endregion private vars
    #region object management
    public OutlookPaneCollectionFromControlCollection(OutlookPanesControl owner) {
      if(owner==null)
        throw new ArgumentNullException("Owner");
      this.owner=owner;
    }
    #endregion
    #region public interface

    /// <summary>
    /// returns the number of panes/controls that are children of our panecontrol
    /// </summary>
    public int Count {
      get {
        // Counts every child control of the owner.
        return owner.Controls.Count;
      }
    }

    /// <summary>
    /// Returns whether our collection is readonly or not (always returns false)
    /// </summary>
    public bool IsReadOnly {
      get {
        return false;
      }
    }

    /// <summary>
    /// We have a indexer to access the panes directly.
    /// </summary>
    public OutlookPane this[int index] {
      get {
        return owner.GetOutlookPane(index);
      }
      set {
        owner.SetOutlookPane(index, value);
      }
    }

    /// <summary>
    /// adds a pane to the collection
    /// </summary>
    /// <param name="pane"></param>
    public void Add(OutlookPane pane) {
      if(pane==null)
        throw new ArgumentNullException("pane");
      owner.Controls.Add(pane);
    }
    /// <summary>
    /// adds an array of panes
    /// </summary>
    /// <param name="panes"></param>
    public void AddRange(OutlookPane[] panes) {
      if(panes==null)
        throw new ArgumentNullException("panes");
      for(int i=0;i<panes.Length;i++) Add(panes[i]);
    }
    /// <summary>
    /// removes all panes
    /// </summary>
    public virtual void Clear() {
      owner.RemoveAllPanes();
    }
    /// <summary>
    /// returns whether a certain pane is a child or not
    /// </summary>
    /// <param name="pane"></param>
    /// <returns></returns>
    public bool Contains(OutlookPane pane) {
      if(pane==null)
        throw new ArgumentNullException("pane");
      return this.IndexOf(pane)!=-1;
    }

    /// <summary>
    /// returns an enumeration of our panes
    /// </summary>
    /// <returns></returns>
    public virtual IEnumerator GetEnumerator() {
      // Enumerates a snapshot array, so adding or removing panes during a foreach does not disturb
      // the loop. A null result from GetPanes yields an empty enumerator instead of throwing.
      object[] panes = owner.GetPanes();
      if (panes != null) return panes.GetEnumerator();
      return (new OutlookPane[0]).GetEnumerator();
    }
    /// <summary>
    /// returns the index of a certain pane or -1 if it can't be found
    /// </summary>
    /// <param name="pane"></param>
    /// <returns></returns>
    public int IndexOf(OutlookPane pane) {
      if(pane==null)
        throw new ArgumentNullException("pane");
      // Linear scan using the indexer. Count is re-read on each pass.
      for(int i=0;i<this.Count;i++) {
        if(this[i]==pane)
          return i;
      }
      return -1;
    }

    /// <summary>
    /// removes a pane from the collection
    /// </summary>
    /// <param name="pane"></param>
    public void Remove(OutlookPane pane) {
      if(pane==null)
        throw new ArgumentNullException("pane");
        owner.Controls.Remove(pane);

    }

    /// <summary>
    /// removes a pane at a given index
    /// </summary>
    /// <param name="index"></param>
    public virtual void RemoveAt(int index) {
      owner.Controls.RemoveAt(index);
    }
    #endregion public interface

    #region IList,ICollection
    /// <summary>
    /// copies the panes into the given array
    /// </summary>
    /// <param name="dest"></param>
    /// <param name="index"></param>
    void System.Collections.ICollection.CopyTo(Array dest, int index)
    {
      // Skipped when empty, so GetPanes is not called for a control without children. Otherwise
      // dest must have room for Count items starting at index.
      if (this.Count > 0) 
        Array.Copy(owner.GetPanes(), 0, dest, index, this.Count);
    }

    bool System.Collections.ICollection.IsSynchronized {
      get { return false; }
    }

    object System.Collections.ICollection.SyncRoot {
      get { return this; }
    }
    
    int System.Collections.IList.Add(object value) {
      if(value is OutlookPane) {
        this.Add((OutlookPane)value);
        // The returned index is looked up after adding, by scanning the child controls for the
        // pane.
        return this.IndexOf((OutlookPane)value);
      } else {
        throw new ArgumentException("value");
      }
    }

    bool System.Collections.IList.Contains(object value) {
      // Null or a non-pane value gives false here, while the typed Contains throws on null.
      return ((value is OutlookPane) && this.Contains((OutlookPane)value));
    }

    bool System.Collections.IList.IsFixedSize {
      get { return false; }
    }

    object System.Collections.IList.this[int index] {
      get { return this[index]; }
      set {
        if(value is OutlookPane) this[index]=(OutlookPane)value;
        else  throw new ArgumentException("value");
      }
    }

    int System.Collections.IList.IndexOf(object value) {
      if (value is OutlookPane) 
        return IndexOf((OutlookPane)value);
      // Non-pane values are reported as not found instead of throwing.
      return -1;
    }

    void System.Collections.IList.Insert(int index, object value) {
      // we can't support insert, since we have no way of saying "here's the 
      // next control added" - no control to sit before...
      throw new NotSupportedException();
    }
    /// <summary>
    /// Values that are not panes are ignored silently.
    /// </summary>
    void System.Collections.IList.Remove(object value) {
      if (value is OutlookPane) 
        Remove((OutlookPane)value);
    }
    #endregion
  }
}
