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
		float cw = layoutGroup.cellSize.x;
		float ch = layoutGroup.cellSize.y;
		float csx = layoutGroup.spacing.x;
		float csy = layoutGroup.spacing.y;
		float fac = ch / cw;
		float totalWidth = 0f;

		if (shopCtrl) {
			// Only shown tabs count; n cells have n-1 gaps between them.
			totalWidth = shopCtrl.tabs.Where (o => o.show).Count () * (cw + csx) - csx;

			if (totalWidth > maxWidth) {
					// Scaling cells and gaps by maxWidth/totalWidth makes the row fit exactly:
					// three 100-wide tabs with 10 gaps total 320, so at 240 they become 75 with
					// 7.5 gaps.
					float cwn = maxWidth * cw / totalWidth;
					float chn = cwn * fac;
	
				if (csx > 0)
						layoutGroup.spacing = new Vector2 (csx * (cwn / cw), csy);

				layoutGroup.cellSize = new Vector2 (cwn, chn);
			}
		}

	}
}
