/*
 * Base for pooled objects: each instance keeps the factory that built it, so Recycle returns it to
 * that factory's pool.
 */
using UnityEngine;

namespace UnityBox.Factory
{

    public abstract class Item : MonoBehaviour
    {

        ObjectFactory factory;

        public ObjectFactory Factory
        {
            get { return factory; }
            set
            {
                factory = value;
            }
        }

        public static Item Create(ObjectFactory factory, Item prefab)
        {
            Item item = Instantiate(prefab);
            item.factory = factory;
            return item;
        }

        public virtual void Recycle()
        {
            // Relies on factory being set, which Create or the Factory setter does.
            factory.Reclaim(this);
        }
    }
}
