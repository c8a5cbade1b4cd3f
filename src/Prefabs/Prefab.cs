/*
 * Keeps the Addressables keys of two explosion prefabs and loads any asset by key, blocking the
 * caller until the load completes.
 */
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace WeaponStatEditor.Prefabs
{
    public class Prefab
    {
        public static readonly string explosion_path = "Assets/Prefabs/Attacks and Projectiles/Explosions/Explosion.prefab";
        public static readonly string explosionSuper_path = "Assets/Prefabs/Attacks and Projectiles/Explosions/Explosion Super.prefab";
        public static T Fetch<T>(string key)
        {
            // WaitForCompletion turns the asynchronous handle into a direct result, so callers get
            // the loaded asset itself.
            return Addressables.LoadAssetAsync<T>(key).WaitForCompletion();
        }
    }
    
}
