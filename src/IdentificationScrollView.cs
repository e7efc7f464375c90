/*
 * Filters and orders the list of unidentified items. match compares each entry's category with the
 * current one, and sort, when given no comparison, uses a default that puts every bag entry before
 * every box entry and otherwise compares the unidentified items themselves.
 */
using System;
using UnityEngine;

/// <summary>
/// 鑑定用のスクロールビュー。
/// </summary>
public class IdentificationScrollView : AbstractItemScrollView<IdentificationData, IdentificationCell>
{
    /// <summary>
    /// Invalid acts as "all categories", so every entry passes the filter.
    /// </summary>
    protected override bool match(IdentificationData data)
    {
        if (category == ItemCategory.Invalid)
        {
            return true;
        }

        return data.content.category == category;
    }

    public override void sort(Comparison<IdentificationData> comparison = null)
    {
        if (comparison == null)
        {
            // Example: a box entry against a bag entry returns 1, so the bag entry comes first
            // whatever the items are. Two bag entries, or two box entries, are ordered by the
            // unidentified item's own CompareTo.
            comparison = (l, r) =>
                {
                    if (l.repository == ItemRepository.Bag && r.repository == ItemRepository.ItemBox)
                    {
                        return -1;
                    }
                    else if (l.repository == ItemRepository.ItemBox && r.repository == ItemRepository.Bag)
                    {
                        return 1;
                    }
                    else
                    {
                        return l.unidentifiedItem.CompareTo(r.unidentifiedItem);
                    }
                };
        }

        base.sort(comparison);
    }
}
