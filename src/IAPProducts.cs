/*
 * Product ids for in-app purchases. products registers the four quest products, each passing its
 * id as all three string arguments of ProductInfo. existsProductKey checks a key against their
 * _ProductNameInApp values.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public static class IAPProducts
{
    public const string Stay  = "plus_1_day";
    public const string QuestEx_1  = "quest_ex_1";
    public const string QuestEx_2  = "quest_ex_2";
    public const string QuestEx_3  = "quest_ex_3";
    public const string QuestEx_4  = "quest_ex_4";


    /// <summary>
    /// Stay is not in this array, so existsProductKey returns false for "plus_1_day".
    /// </summary>
    public static IAPManager.ProductInfo[] products =
	{
		new IAPManager.ProductInfo(ProductType.NonConsumable, QuestEx_1, QuestEx_1, QuestEx_1),
		new IAPManager.ProductInfo(ProductType.NonConsumable, QuestEx_2, QuestEx_2, QuestEx_2),
		new IAPManager.ProductInfo(ProductType.NonConsumable, QuestEx_3, QuestEx_3, QuestEx_3),
		new IAPManager.ProductInfo(ProductType.NonConsumable, QuestEx_4, QuestEx_4, QuestEx_4),
	};


    public static bool existsProductKey(string key)
    {
        // A null key returns false without scanning; otherwise the result is true on the first
        // match.
        if(key == null)
        {
            return false;
        }

        foreach(var info in products)
        {
            if(info._ProductNameInApp == key)
            {
                return true;
            }
        }

        return false;
    }

}
