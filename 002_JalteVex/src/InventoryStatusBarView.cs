/*
 * Shows a status bar by picking one sprite from a list, either from a 0..1 fraction or from a
 * direct index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InventoryStatusBarView : MonoBehaviour {
  [SerializeField]
  private List<Sprite> images;
  [SerializeField]
  private Image statusBarImage;
  [SerializeField]
  private float value;

  private int index;

  public float Value {
    get {
      return this.value;
    } 
    set {
      this.value = Mathf.Clamp(value, 0.0f, 1.0f);

      // The fraction maps to floor(value × (count − 1)), so with 5 sprites 0.6 gives 2 and only
      // 1.0 reaches the last sprite. This local index leaves the index field unchanged.
      int index = Mathf.FloorToInt(this.value * (this.images.Count - 1));
      
      this.statusBarImage.sprite = this.images[index];
    }
  }

  public int Index {
    get {
      return this.index;
    } 
    set {
      // Out-of-range indexes are clamped to the first or last sprite.
      this.index = Mathf.Clamp(value, 0, this.images.Count - 1);

      this.statusBarImage.sprite = this.images[index];
    }
  }
}
