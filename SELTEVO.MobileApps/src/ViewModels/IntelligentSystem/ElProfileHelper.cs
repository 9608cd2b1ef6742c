/*
 * Reshapes an electricity profile made of several per-parameter value series into rows keyed by
 * timestamp, either as table rows or as groups of name/value items. Column titles follow
 * parameterInfos, while row cells follow values. The two line up only if both collections share
 * the same order.
 */
using ApiClasses.Piramida;
using SELTEVO.MobileApps.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
	public struct ListItem
	{
		public int Index { get; set; }
		public string Name { get; set; }
		public string Value { get; set; }
	}
	public struct ItemsGroup
	{
		public ListItem[] Items { get; set; }
	}
	public class ElectricityConsumptionHelper
	{
		readonly ElectricityConsumption sourse;

		public ElectricityConsumptionHelper(ElectricityConsumption sourse)
		{
			this.sourse = sourse;
		}
		public string ColumnName(int index)
			=> $"column_{index}";
		public IEnumerable<string> ColumnsTitles(ScaleSetting scaleSetting)
		{
			yield return "Дата / Время";
			foreach (var v in sourse.parameterInfos)
				yield return $"{v.caption}, {scaleSetting.measurePrefixItem}{v.measureUnit}";
		}
		public IEnumerable<HelperColumns> Rows(ScaleSetting scaleSetting)
		{
			// Collects every distinct timestamp across all series and sorts it ascending, so each
			// row is one timestamp. For example, if series A has t1 and t2 and series B has only
			// t2, the rows are [t1, a1, null] and [t2, a2, b2].
			foreach (var date in sourse.values.SelectMany(v => v.values.Select(o => o.valueDt)).Distinct().OrderBy(o => o))
			{
				var values = sourse.values
					.Select(p => p.values.FirstOrDefault(i => i.valueDt == date)?.value.ToScale(scaleSetting)).ToList();
				// The timestamp goes first, so cell index 0 is the date column and cell i+1
				// belongs to series i.
				values.Insert(0, date);
				yield return new HelperColumns(values);
			}
		}
		/// <summary>
		/// Titles are built once, then each row cell is paired with its title by index. A null cell
		/// gives a null Value.
		/// </summary>
		public IEnumerable<ItemsGroup> ToGroups(ScaleSetting scaleSetting)
		{
			var columns = ColumnsTitles(scaleSetting).ToArray();
			var rows = Rows(scaleSetting);
			foreach (var r in rows)
				yield return new ItemsGroup()
				{
					Items = r.Values.Select((cell, index) => new ListItem()
					{ Index = index, Name = columns[index], Value = cell?.ToString() })
					.ToArray()
				};
		}
	}
}
