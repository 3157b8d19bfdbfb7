/*
 * Lists the tutorials of one how-to-play category and opens a tutorial when one is tapped. Create
 * stores the list. Start wires an ArrayDataSource into the child DataGridScroll before loading the
 * data, so each row is built through OnSetData.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Ui;
using Pelvazo.Tutorial.Ui;

namespace Pelvazo.Navi.Ui {
	public class HowToPlayCategoryPanel : UiPanel {

		DataGridScroll dataGrid;
		List<HowToPlayInfo> data;
		ArrayDataSource<HowToPlayInfo> dataSource;

		public static UiPanel Create(List<HowToPlayInfo> categoryList) {
			var prefab = Resources.Load<HowToPlayCategoryPanel>("HowToPlayCategoryPanel");
			var instance = Instantiate(prefab);
			instance.data = categoryList;
			return instance;
		}

		protected override void Start() {
			dataGrid = GetComponentInChildren<DataGridScroll>();
			dataSource = new ArrayDataSource<HowToPlayInfo>();

			dataSource.onSetData = OnSetData;
			dataGrid.SetDataSource(dataSource);

			dataSource.SetData(data);
			dataGrid.Invalidate();
		}

		private void OnSetData(int i, HowToPlayInfo obj, GameObject go) {
			var item = go.GetComponent<HowToPlayListItem>();
			// A row shows the new mark while its tutorial isn't cleared.
			item.Init(obj.tutorialInfo.tutorialKey, obj.tutorialName, !obj.isClear);
		}

		/// <summary>
		/// Finds the tapped row's entry by tutorial key, marks it cleared, removes the row's new
		/// mark, then opens that tutorial's dialog.
		/// </summary>
		public void OnHowToPlayClick(HowToPlayListItem item) {
			var d = data.Where(s => s.tutorialInfo.tutorialKey.Equals(item.key)).FirstOrDefault();
			d.isClear = true;
			item.SetNew(false);

			TutorialDialog.Create(d.tutorialInfo, true).Show();
		}

		/// <summary>
		/// All three transition overrides pass false, so this panel enters and exits without
		/// animation whatever the caller asks.
		/// </summary>
		public override void StartFirstEnterAnimation(bool animate = true) {
			base.StartFirstEnterAnimation(false);
		}

		public override void StartBackEnterAnimation(bool animate = true) {
			base.StartBackEnterAnimation(false);
		}

		public override void StartLastExitAnimation(bool animate = true) {
			base.StartLastExitAnimation(false);
		}
	}
}
