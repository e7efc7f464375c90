/*
 * Extends the owned-item cell with a price label that shows the item's sale price with thousands
 * separators, filled in after the base setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaleCell : MyItemCell {
    [SerializeField] private Text _priceText = null;

    //----------------------------------------------------------

    public override void setup(MyItemData data) {
        base.setup(data);

        _priceText.text = data.item.salePrice.toCommaSeparatedString();
    }

    //----------------------------------------------------------

    protected override void Awake() {
        base.Awake();

        DebugUtil.assert(_priceText != null, "_priceText is null.");
    }
}
