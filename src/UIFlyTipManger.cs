/*
 * Singleton created when the class loads; it spawns the purchase tip prefab under the object named
 * UIRoot, and spawns nothing when that root is absent.
 */
using UnityEngine;

public class UIFlyTipManger {

    public static UIFlyTipManger Instance {
        get {
            return s_instance;
        }
    }

	public void FlyPurchaseTip()
	{
		GameObject root = GameObject.Find ("UIRoot");
		if (root) {
			GameObject prefab = Resources.Load<GameObject>("UI/Prefab/FlyPurchaseTip");
			GameObject obj = GameObject.Instantiate<GameObject>(prefab,root.transform);
			obj.SetActive(true);
		}
	}
	
	static UIFlyTipManger s_instance = new UIFlyTipManger();
}
