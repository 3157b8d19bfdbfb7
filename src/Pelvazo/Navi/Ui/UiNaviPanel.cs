/*
 * A generic panel that loads an asset bundle and then fills a child DataGridScroll from a List<T>.
 * Create clones a prefab from Resources and stores the list. Once the bundle loads, Start calls
 * OnLoad, wires an ArrayDataSource to OnSetData and gives it to the grid. Subclasses override
 * OnLoad and OnSetData.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

using Pelvazo.Common.Asset;
using Pelvazo.Common.Ui;

namespace Pelvazo.Navi.Ui
{

    public class UiNaviPanel<T> : UiPanel
    {
        private DataGridScroll dataGrid;
        private ArrayDataSource<T> dataSource;
        protected List<T> data;

        public static String bundleName
        {
            get;
            set;
        }

        protected static UiPanel Create(string path,List<T> list)
        {
            var panel = Resources.Load<UiNaviPanel<T>>(path);
            panel = Instantiate<UiNaviPanel<T>>(panel);
            panel.data = list;            
            return panel;
        }



        protected override void Start()
        {
            Type t = this.GetType();
            // The default lookup doesn't include inherited static members, so this reads the
            // static bundleName declared on the subclass; GetValue(null, null) works because the
            // property is static.
            PropertyInfo p = t.GetProperty("bundleName");
           
            var path = (string)p.GetValue(null,null);

            AssetBundleManager.LoadAssetBundle(path, (AssetBundle ab, string error) => 
            {
                if (ab)
                {
                    this.OnLoad(ab);
                    dataGrid = GetComponentInChildren<DataGridScroll>();
                    dataSource = new ArrayDataSource<T>();
                    dataSource.onSetData = OnSetData;
                    // The grid is first laid out with an empty list; the list is attached
                    // afterwards, and Invalidate sizes the content and shows the cells.
                    dataGrid.SetDataSource(dataSource);
                    dataSource.SetData(this.data);
                    dataGrid.Invalidate();
                }
            });
           
        }

        protected virtual void OnSetData(int i, T obj, GameObject go)
        {

        }

        protected virtual void OnLoad(AssetBundle assetBundle)
        {

        }
    }


}
