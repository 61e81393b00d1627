/*
 * Wraps a container GameObject whose children are framework entities, and switches it between its
 * own material and a gold one. ChangeToGolden loads the gold material through a callback, keeps
 * the first original slot-0 material in defaultMat, and paints the container and its live child
 * entities. DestroyContChildren puts defaultMat back before hiding those children. IsGolden is set
 * by ChangeToGolden and cleared only by ResetGolden.
 */
using UnityEngine;

namespace LorleVan
{
    public class BurgerCont
    {
        public GameObject ContObject { get; set; }
        public bool IsGolden { get; private set; }
        public Material defaultMat;

        public void DestroyContChildren()
        {
            if(IsGolden && defaultMat != null)
            {
                ContObject.GetComponent<Renderer>().material = defaultMat;
            }

            int childCount = ContObject.transform.childCount;
            for(int i = 0; i < childCount; i++)
            {
                GameObject obj = ContObject.transform.GetChild(i).gameObject;
                Entity entity = obj.GetComponent<Entity>();
                // Only children whose Entity has a nonzero Id and is Available are restored and
                // hidden; other children are left as they are.
                if (entity.Id != 0 && entity.Available)
                {
                    if(IsGolden && defaultMat != null)
                    {
                        // Renderer.materials hands back a copy of the array, so the changed array
                        // has to be assigned back for the swap to take effect.
                        Material[] mats = obj.GetComponent<Renderer>().materials;
                        mats[0] = defaultMat;
                        obj.GetComponent<Renderer>().materials = mats;
                    }

                    GameEntry.Entity.HideEntity(entity.Id);
                }

            }         
        }

        public float ObjPosX  { get { return ContObject.transform.position.x; } }

        public void ResetGolden()
        {
            IsGolden = false;
        }

        public void AddObjPosX(float f)
        {
            ContObject.transform.position += new Vector3(f, 0, 0);
        }

        public void ChangeToGolden()
        {
            IsGolden = true;
            // IsGolden becomes true at once, while the material change happens only when the load
            // callback runs.
            ItemResourceHelper.SharedInstance().LoadGoldMat((Material mat) =>
            {
                mat.SetFloat("_GlowStrength", 0.5f);

                Material[] mats = ContObject.GetComponent<Renderer>().materials;
                // This is captured only the first time, so a second golden change does not record
                // the gold material as the default.
                if(defaultMat == null)
                {
                    defaultMat = mats[0];
                }
                mats[0] = mat;
                ContObject.GetComponent<Renderer>().materials = mats;

                SetMat(mat);
            });
        }

        void SetMat(Material mat)
        {
            int childCount = ContObject.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                GameObject obj = ContObject.transform.GetChild(i).gameObject;
                Entity entity = obj.GetComponent<Entity>();
                if (entity.Id != 0 && entity.Available)
                {
                    Material[] mats = obj.GetComponent<Renderer>().materials;
                    mats[0] = mat;
                    obj.GetComponent<Renderer>().materials = mats;                 
                }
            }
        }
    }
}
