/*
 * Pools Item instances for one prefab. Get reuses a reclaimed item when one is queued, and
 * otherwise instantiates a new one tied to this factory. Reclaim deactivates an item and queues it
 * for a later Get.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityBox.Factory
{

    [CreateAssetMenu(menuName = "Unity Box/Factory Config")]
    public class ObjectFactory : ScriptableObject
    {

        Scene factoryScene;

        [SerializeField]
        Item prefab;

        /// <summary>
        /// A first-in, first-out queue of deactivated items, so the oldest reclaimed item is reused
        /// first.
        /// </summary>
        readonly Queue<Item> pool = new Queue<Item>();

        void MoveToFactoryScene(Item item)
        {
            string s = prefab.name + " Factory";
            factoryScene = SceneManager.GetSceneByName(s);
            if (!factoryScene.isLoaded)
            {
                factoryScene = SceneManager.CreateScene(s);
            }
            SceneManager.MoveGameObjectToScene(item.gameObject, factoryScene);
        }

        public T Get<T>() where T : Item
        {
            Item item;
            // Items destroyed with their scene after they were reclaimed are dropped first.
            while (pool.Count > 0 && !pool.Peek())
            {
                pool.Dequeue();
            }
            if (pool.Count == 0)
            {
                item = Item.Create(this, prefab);

            }
            else
            {
                item = pool.Dequeue();
                item.gameObject.SetActive(true);
            }

            // Because the cast uses as, this returns null when the pooled or prefab item is not a
            // T.
            return item as T;
        }

        public void Reclaim(Item item)
        {
            // Pooled items are deactivated so they neither render nor run updates until Get
            // reactivates them.
            item.gameObject.SetActive(false);
            pool.Enqueue(item);
        }

        public void Clear()
        {

        }
    }
}
