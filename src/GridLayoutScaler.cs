/*
 * Shrinks a grid layout's cells when it wakes, keeping their aspect ratio, so that a single row of
 * the shop's visible tabs fits this object's rect width.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class GridLayoutScaler : MonoBehaviour {

	private RectTransform rectTransform;
	public GridLayoutGroup layoutGroup;

	public ShopController shopCtrl;


	// Use this for initialization
	void Awake () {
		rectTransform = GetComponent<RectTransform> ();
		if (layoutGroup == null) {
				layoutGroup = GetComponent<GridLayoutGroup> ();
		}
		if (layoutGroup != null) {
				SetGridLayoutGroup ();
		}
		
		
	}


	void SetGridLayoutGroup () {

		if (shopCtrl == null)
				shopCtrl = ShopController.Instance;

		float maxHeight = rectTransform.rect.height;
		float maxWidth = rectTransform.rect.width;
		float cellWidth = layoutGroup.cellSize.x;
		float cellHeight = layoutGroup.cellSize.y;
		float spacingX = layoutGroup.spacing.x;
		float spacingY = layoutGroup.spacing.y;
		float aspect = cellHeight / cellWidth;
		float totalWidth = 0f;

		if (shopCtrl) {
			// One row of n shown tabs is n cells plus n-1 gaps; for example, 4 tabs of width 100
			// with spacing 10 give 430.
			totalWidth = shopCtrl.tabs.Where (o => o.show).Count () * (cellWidth + spacingX) - spacingX;

			if (totalWidth > maxWidth) {
					// The row is scaled by maxWidth/totalWidth, so 344*100/430 gives 80. Positive
					// spacing shrinks by the same factor (10 becomes 8), so the row ends up
					// exactly 344 wide.
					float newCellWidth = maxWidth * cellWidth / totalWidth;
					float newCellHeight = newCellWidth * aspect;
	
				if (spacingX > 0)
						layoutGroup.spacing = new Vector2 (spacingX * (newCellWidth / cellWidth), spacingY);

				layoutGroup.cellSize = new Vector2 (newCellWidth, newCellHeight);
			}
		}

	}
}
