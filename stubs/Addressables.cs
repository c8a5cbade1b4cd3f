// Stand-in for Unity's Addressables: loads the game's assets by exact address. The stand-in game
// holds only the two explosion prefabs that the plugin asks for.
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly Dictionary<object, object> assets = new Dictionary<object, object>
        {
            ["Assets/Prefabs/Attacks and Projectiles/Explosions/Explosion.prefab"] = ExplosionPrefab("Explosion", 35, 6f),
            ["Assets/Prefabs/Attacks and Projectiles/Explosions/Explosion Super.prefab"] = ExplosionPrefab("Explosion Super", 50, 12f),
        };

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            if (!assets.TryGetValue(key, out object asset))
            {
                // An unknown address throws here at the call, unlike Unity's Addressables, which
                // returns a handle whose operation fails with an InvalidKeyException.
                throw new KeyNotFoundException($"No asset at address {key}");
            }
            return new AsyncOperationHandle<TObject>((TObject)asset);
        }

        // The root carries no Explosion of its own; each sphere child carries one.
        private static GameObject ExplosionPrefab(string name, int damage, float maxSize)
        {
            GameObject root = new GameObject(name);
            foreach (string sphere in new[] { "Sphere_8", "Sphere_8 (1)" })
            {
                GameObject child = new GameObject(sphere);
                Explosion explosion = child.AddComponent<Explosion>();
                explosion.damage = damage;
                explosion.maxSize = maxSize;
                explosion.speed = 1f;
                child.transform.parent = root.transform;
            }
            return root;
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject>
    {
        private readonly TObject result;

        internal AsyncOperationHandle(TObject result)
        {
            this.result = result;
        }

        public TObject WaitForCompletion()
        {
            return result;
        }
    }
}
