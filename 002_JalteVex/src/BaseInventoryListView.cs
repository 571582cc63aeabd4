/*
 * Provides pooled list views whose item GameObjects are cloned from a hidden template and reused
 * instead of destroyed. An item counts as free whenever its GameObject is inactive. GetItem takes
 * the first inactive clone, or clones a new one once all 50 pre-made items are in use, and
 * DestroyItem and DestroyOldItems return items simply by deactivating them. The non-generic base
 * lets one field hold lists of different item types.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class BaseInventoryListView : MonoBehaviour {
}

public abstract class BaseInventoryListView<T, U> : BaseInventoryListView where T : MonoBehaviour {
  [SerializeField]
  private T listItemTemplate;

  private List<T> items = new List<T>();
  private List<T> pool = new List<T>();

  public IEnumerable<T> Items {
    get {
      return this.items;
    }
  }

  public int ItemCount {
    get {
      return this.items.Count;
    }
  }

  #region Mono Methods
  private void Awake() {
    // The template stays hidden so only its clones appear in the list.
    listItemTemplate.gameObject.SetActive(false);

    // Pre-create 50 pooled items
    for (int i = 0; i < 50; i++) {
      this.InstantiateItem();
    }
  }
  #endregion

  #region Abstract Methods
  public abstract void UpdateList(IEnumerable<U> items);
  #endregion

  #region Public Methods
  public T GetItem() {
    T item = this.GetItemFromPool();
    item.gameObject.SetActive(true);
    this.AddItem(item);
    return item;
  }

  public void AddItem(T item) {
    this.items.Add(item);
  }

  public void DestroyItem(T item) {
    this.items.Remove(item);
    item.gameObject.SetActive(false);
  }
  #endregion

  #region Protected Methods
  protected virtual void DestroyOldItems() {
    foreach (T item in this.items) {
      item.gameObject.SetActive(false);
    }

    items.Clear();
  }
  #endregion

  #region Private Methods
  private T GetItemFromPool() {
    // Any inactive clone qualifies, including one that its own code deactivated rather than this
    // class.
    T item = pool.FirstOrDefault(i => i.gameObject.activeSelf == false);

    if (item == null) {
      item = this.InstantiateItem();
    }

    return item;
  }

  private T InstantiateItem() {
    T item = Object.Instantiate(this.listItemTemplate);
    // Passing false keeps the template's local layout values instead of preserving the clone's
    // world position.
    item.transform.SetParent(this.listItemTemplate.transform.parent, false);
    item.gameObject.SetActive(false);
    this.pool.Add(item);

    return item;
  }
  #endregion
}
