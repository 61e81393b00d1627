/*
 * Tracks the running value of burgers in a box and mirrors it in a price label and in up to six
 * burger objects that appear one by one as the value grows. ShowBurger adds a burger's price,
 * doubled for a golden one, and SuckOut takes value away, clamped at zero. Both then call
 * UpdatePriceTextAndLevel, which rewrites the label and toggles the objects only when the computed
 * level changes. DRBurger must be assigned before ShowBurger or any nonzero refresh, because both
 * read its Price.
 */
using GameFramework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    public class BurgerBox : MonoBehaviour
    {
        [SerializeField] GameObject Burger1;
        [SerializeField] GameObject Burger2;
        [SerializeField] GameObject Burger3;
        [SerializeField] GameObject Burger4;
        [SerializeField] GameObject Burger5;
        [SerializeField] GameObject Burger6;

        [SerializeField] Text TotalPriceText;

        public BigInteger TotalPrice { get; private set; }
        public DRBurger DRBurger { get; set; }

        List<GameObject> burgers;
        int BurgerLevel;
        int burgerLevelShowFac;

        public float PosForElevator()
        {
            return transform.position.y + 1.65f;
        }

        // Start is called before the first frame update
        void Start()
        {
            // -1 can never equal a computed level, so the first refresh always sets every burger
            // object's active state.
            BurgerLevel = -1;

            burgers = new List<GameObject>(6);
            burgers.Add(Burger1);
            burgers.Add(Burger2);
            burgers.Add(Burger3);
            burgers.Add(Burger4);
            burgers.Add(Burger5);
            burgers.Add(Burger6);

            TotalPrice = 0;
            TotalPriceText.text = string.Empty;

            // The row's value is how many burger prices make up one visible level; int.Parse
            // throws if it is not an integer.
            DRParam drParam = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "WorkStation_BurgerShow");
            burgerLevelShowFac = int.Parse(drParam.Value);

            UnlockBox();
        }

        public void UnlockBox()
        {
            // Sends a Box-type ObjectReadyEvent with this box as sender; Start calls it once setup
            // is done, so listeners see the box as ready.
            var eve = ReferencePool.Acquire<ObjectReadyEvent>();
            eve.Type = ObjectReadyEvent.ObjectType.Box;

            GameEntry.Event.Fire(this, eve);
        }

        void UpdatePriceTextAndLevel()
        {
            TotalPriceText.text = TotalPrice.CustomString();

            int levelInt = 0;

            if(TotalPrice != 0)
            {
                // The level counts the value in steps of Price times the param factor and rounds
                // up. If DivideFloat yields 2.4, Ceiling gives 3 and objects 0 to 2 are active;
                // any level of 6 or more shows all six.
                float level = TotalPrice.DivideFloat((DRBurger.Price * burgerLevelShowFac));
                levelInt = (int)Math.Ceiling(level);
            }

            if(BurgerLevel != levelInt)
            {
                BurgerLevel = levelInt;

                for(int i = 0; i < burgers.Count; i++)
                {
                    if(i < levelInt)
                    {
                        burgers[i].SetActive(true);
                    }
                    else
                    {
                        burgers[i].SetActive(false);
                    }
                }
            }       
        }

        public void SuckOut(BigInteger n)
        {
            TotalPrice -= n;
            if(TotalPrice < 0)
            {
                TotalPrice = 0;
            }

            UpdatePriceTextAndLevel();
        }

        public void ShowBurger(bool isGolden)
        {
            int fac = isGolden ? 2 : 1;
            
            TotalPrice += (DRBurger.Price * fac);            
            UpdatePriceTextAndLevel();
        }

        public int GetBurgerLevel()
        {
            return BurgerLevel;
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
