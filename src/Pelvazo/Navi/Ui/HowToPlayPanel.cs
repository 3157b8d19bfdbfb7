/*
 * Top how-to-play panel that fetches every tutorial entry through a request and opens a category
 * panel on tap. Start prepares the data source, but it is bound to the grid only when
 * OnHowToPlayList receives results. Rows are keyed by category, and coming back from a category
 * panel revalidates the grid so the new marks are recomputed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Ui;
using Pelvazo.Tutorial.Ui;

namespace Pelvazo.Navi.Ui {
	public class HowToPlayPanel : UiPanel {

		DataGridScroll dataGrid;

		List<HowToPlayInfo> data;
		List<HowToPlayInfo> distinct;

		ArrayDataSource<HowToPlayInfo> dataSource;

		public static UiPanel Create() {
			var prefab = Resources.Load<HowToPlayPanel>("HowToPlayPanel");
			return Instantiate(prefab);
		}

		protected override void Start() {
			dataGrid = GetComponentInChildren<DataGridScroll>();
			dataSource = new ArrayDataSource<HowToPlayInfo>();
			
			dataSource.onSetData = OnSetData;

			var request = new GetHowToPlayListRequest();
			request.OnResult = OnHowToPlayList;
			request.Send();
		}

		private void OnHowToPlayList(List<HowToPlayInfo> list) {
			data = list;
			// Distinct relies on HowToPlayInfo's own equality to decide which entries share a row,
			// while data keeps the full list for marks and filtering.
			distinct = list.Distinct().ToList();
			dataGrid.SetDataSource(dataSource);
			dataSource.SetData(distinct);
			dataGrid.Invalidate();
		}

		private void OnSetData(int i, HowToPlayInfo obj, GameObject go) {
			var item = go.GetComponent<HowToPlayListItem>();
			// A category counts as new while any entry in it is uncleared; with two entries and
			// one cleared, it still shows the mark.
			var isNew = data.Where(s => s.category.Equals(obj.category) && !s.isClear).Count() > 0 ;
			item.Init( obj.category, obj.categoryLabel, isNew);
		}

		public void OnHowToPlayClick(HowToPlayListItem item) {
				// The category panel receives every entry whose category matches the row's key.
				var list = data.Where(s => s.category.Equals(item.key)).ToList();
				var panel = HowToPlayCategoryPanel.Create(list);
				panel.onBack += OnBackHowToPlayCategory;
				panel.Show();
		}

		public void OnBackHowToPlayCategory() {
			dataGrid.Revalidate();
		}

	}
}
