/*
 * Declares an empty public class that has no members and no behaviour.
 */
namespace WeaponStatEditor.Prefabs
{
    public class AssetBundleThing
    {
    }

    
}
