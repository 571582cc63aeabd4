/*
 * Immediate-mode drop-down list. Draw runs on each GUI event, draws the button box, and while the
 * list is open shows a GUI.Window whose callback onDrawWindow draws the items through
 * DrawListItems. The current* fields carry Draw's arguments into that callback. Pressing on the
 * button opens the list and the next mouse-up closes it. While it is open, listIndex follows the
 * item under the cursor, so the value left at release is the pick. Lists longer than maxItems get
 * up and down cells, and idxOfset marks the first visible item.
 */
using UnityEngine;

[System.Serializable]
public class GuiDropDownRenderer
{
    [HideInInspector]
    public delegate void DropDownEvent();  

    // textures to use for scrolling icons
    public Texture ListUpIcon;
    public Texture ListDownIcon;
    public float scrollTime = .2f;

    // Styles and Content Props

    public GUIStyle buttonStyle;
    public GUIStyle boxStyle;
    public GUIStyle listStyle;
    public GUIContent buttonContent;   
    public int listIndex;

    public DropDownEvent OnSelectionChanged;

    /// <summary>
    /// This is the index of the first list item shown in a scrolled list.
    /// </summary>
    int idxOfset;
    float lastTime;
    bool showList;
    int id;

    string[] currentList;
    int currentMaxItems;
    Rect currentPosition;
    Rect currentListRect;
    Vector2 currentCorner;

    Texture2D _colorBGText;
    Color _colorBG = Color.gray;

    /// <summary>
    /// This field is static, so it is shared by every instance. Any value other than -1 keeps every
    /// list closed.
    /// </summary>
    static int currentOpenList = -1;
    static int popupListHash = "PopupList".GetHashCode();

    public GuiDropDownRenderer()
    {
        // The window id passed to GUI.Window comes from a random float rounded to an int.
        id = Mathf.RoundToInt(Random.Range(0, float.MaxValue));
        // The value goes through the property setter so that the background texture is created.
        colorBG = new Color(.65f, .65f, .65f, .65f);
    }

    public Color colorBG
    {
        get
        {
            return _colorBG;   
        }
        set
        {
            // A 1×1 point-filtered texture is rebuilt only when the colour changes or none exists
            // yet. onDrawWindow stretches it over the whole window.
            if (value != _colorBG || _colorBGText == null)
            {
                _colorBGText = new Texture2D(1, 1, TextureFormat.RGBA32, false);
                _colorBGText.filterMode = FilterMode.Point;
                _colorBGText.wrapMode = TextureWrapMode.Clamp;
                _colorBGText.anisoLevel = 0;
                _colorBGText.SetPixel(0, 0, value);
                _colorBGText.Apply();
            }
                _colorBG = value;
        }

    }


   
    public bool Draw(Rect position, string[] list, int maxItems = 5)
    {

        currentPosition = position;
        currentList = list;
        currentMaxItems = maxItems;
        bool needCallSelectionChanged = false;

        // The id depends on the hint hash and on the order of GetControlID calls. It matches
        // across events only if GUI calls run in the same order, which lets hotControl link
        // MouseDown to MouseUp.
        int idButton = GUIUtility.GetControlID(popupListHash, FocusType.Passive);
        bool done = false;

        switch (Event.current.GetTypeForControl(idButton))
        {
            case EventType.MouseDown:
                if (position.Contains(Event.current.mousePosition))
                {
                    GUIUtility.hotControl = idButton;
                    showList = true;
                }
                break;

            case EventType.MouseUp:
                if (GUIUtility.hotControl == idButton)
                {
                    GUIUtility.hotControl = 0;
                }
                
                // Any mouse-up delivered to this control while the list is open closes it and
                // raises OnSelectionChanged, even if listIndex did not change.
                if (showList)
                {
                    done = true;
                    needCallSelectionChanged = true;
                }
                break;
        }

        if (currentOpenList != -1)
        {
            showList = false;
        }

        // This changes the shared skin's box style, which affects every box drawn with it
        // afterwards.
        GUI.skin.box.alignment = TextAnchor.MiddleCenter;
        // Missing content or style falls back to empty content and the skin's box style.
        GUI.Box(position, buttonContent ?? new GUIContent(string.Empty), buttonStyle ?? GUI.skin.box);

        // GUI.Window takes a rectangle in screen space, so the button's corner is converted to
        // place the list directly below it.
        currentCorner = GUIUtility.GUIToScreenPoint(new Vector2(position.x, position.y));

        if (showList)
        {
            if (list.Length <= maxItems)
            {
                currentListRect = new Rect(currentCorner.x, currentCorner.y + position.height, position.width, (list.Length) * position.height);
                GUI.Window(id, currentListRect, onDrawWindow, string.Empty);
            }
            else
            {
                // The visible rows plus the up and down cells. With 10 items and maxItems 5, the
                // window is 7 button heights tall.
                var count = Mathf.Min(currentMaxItems, currentList.Length) + 2;
                currentListRect = new Rect(currentCorner.x, currentCorner.y + position.height, position.width, (count) * position.height);
                GUI.Window(id, currentListRect, onDrawWindow, string.Empty);
            }
        }

        if (done)
        {
            // showList is cleared only after the window call, so the release event still passes
            // through the window first.
            showList = false;
        }

        if (needCallSelectionChanged && OnSelectionChanged != null)
        {
            OnSelectionChanged();
        }

        return done;
    }

    void onDrawWindow(int id)
    {
        var positionrec = new Rect(0, 0, currentListRect.width, currentListRect.height);
        GUI.DrawTexture(positionrec, _colorBGText, ScaleMode.StretchToFill, true);
       
        // A short list shows every item, and listIndex is taken directly from the hovered cell.
        if (currentList.Length <= currentMaxItems)
        {
            var ItemList = new GUIContent[currentList.Length];

            for (int i = 0; i < currentList.Length; i++)
            {
                ItemList[i] = new GUIContent(currentList[i]);
            }

            listIndex = DrawListItems(ItemList, listIndex, new Vector2(currentPosition.width, currentPosition.height), listStyle);
        }
        else
        {
            var count = Mathf.Min(currentMaxItems, currentList.Length) + 2;
            var ItemList = new GUIContent[count];

            // Cell 0 is the up arrow and the last cell is the down arrow; both show "..." when no
            // icon is set.
            ItemList[0] = (ListUpIcon != null) ? new GUIContent(ListUpIcon) : new GUIContent("...");

            for (int i = 1; i < count - 1; i++)
            {
                // Cell i shows item idxOfset + i - 1. With idxOfset 3, cell 1 shows item 3.
                ItemList[i] = new GUIContent(currentList[idxOfset + i - 1]);
            }

            ItemList[count - 1] = (ListDownIcon != null) ? new GUIContent(ListDownIcon) : new GUIContent("...");

            // The +1 and -idxOfset convert listIndex to a cell index. If the selection is scrolled
            // out of view, the value falls outside the item cells and no item is drawn enabled.
            int currentIndexSelected = DrawListItems(ItemList, listIndex - idxOfset + 1, new Vector2(currentPosition.width, currentPosition.height), listStyle, true);

            //handle scroll hits
            if (Time.realtimeSinceStartup - lastTime > scrollTime)
            {
                if (currentIndexSelected == ItemList.Length - 1)
                {
                    // The offset is clamped so that the last view shows the final items. With 10
                    // items and maxItems 5, idxOfset reaches at most 5.
                    idxOfset = Mathf.Min(currentList.Length - currentMaxItems, idxOfset + 1);
                }
                else if (currentIndexSelected == 0)
                {
                    idxOfset = Mathf.Max(0, idxOfset - 1);
                }
                else
                {
                    listIndex = currentIndexSelected + idxOfset - 1;
                }

                lastTime = Time.realtimeSinceStartup;
            }
            else if (currentIndexSelected != 0 && currentIndexSelected != ItemList.Length - 1)
            {
                listIndex = currentIndexSelected + idxOfset - 1;
            }
        }
    }

// Detemine which list item is picked, store picked value and render highlight on items under cursor but not picked
    int DrawListItems(GUIContent[] items, int selected, Vector2 size, GUIStyle listStyle = null, bool isExpandList = false)
    {
 		// Inside the window callback the mouse position is window-local. The method returns the
 		// last cell containing it, or else the passed selected unchanged.
 		Vector2 mousePosition = Event.current.mousePosition;

	        int maximum = items.Length;

	        for( int i = 0; i < maximum; i ++ )
	        {
	            // Only the selected cell is drawn enabled and the rest are greyed out, which is
	            // how the highlight shows.
	            GUI.enabled = selected == i;
                if(isExpandList)
                {                
                // In the scrolled layout the arrow cells are always enabled.
                GUI.enabled = ((i != 0) && (i != maximum - 1))? GUI.enabled: true;
                }

	            Rect rect = new Rect( 0, i * size.y,  size.x,  size.y);

	            GUI.Box( rect, items[i], (listStyle == null) ? GUI.skin.box  : listStyle);

	            if(rect.Contains(mousePosition))
	                selected = i;
	        }
	       
		return selected;
    }
// End DrawListItems
}
