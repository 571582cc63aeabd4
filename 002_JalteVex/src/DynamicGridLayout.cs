using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DynamicGridLayout : MonoBehaviour {

    GridLayoutGroup gridLayoutGroup;

    [SerializeField]
    RectTransform container;

    public int wantedColumns = 3;
    public int wantedRows = 2;

    Vector2 cellSize = Vector2.zero;

    //Start() is used because Awake of children is called before the parent one, so child cell size would not match
    [ContextMenu("Execute Start()")]
    void Start() {
        gridLayoutGroup = GetComponent<GridLayoutGroup>();
        cellSize = gridLayoutGroup.cellSize;

        // E.g. width 960, spacing 20, padding 10+10, 3 columns: (960 - 40 - 20) / 3 = 300.
        var x = (container.rect.width - gridLayoutGroup.spacing.x * (this.wantedColumns - 1) - (gridLayoutGroup.padding.left + gridLayoutGroup.padding.right)) / this.wantedColumns;
        cellSize.x = x;

        var y = (container.rect.height - gridLayoutGroup.spacing.y * (this.wantedRows - 1) - (gridLayoutGroup.padding.top + gridLayoutGroup.padding.bottom)) / this.wantedRows;
        cellSize.y = y;

        gridLayoutGroup.cellSize = cellSize;
    }
}
