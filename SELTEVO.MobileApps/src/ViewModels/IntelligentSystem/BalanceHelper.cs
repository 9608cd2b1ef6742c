/*
 * Builds a tree of balance results from a flat list, flattens it back in display order and turns
 * each node into one seven-cell table row. BalanceGroup links each response to the responses whose
 * parentId equals its meter point id, and this recursion runs once per node over the whole list.
 * Flatten walks that tree depth-first and emits each parent before its children. BalanceHelper
 * then takes the groups it is given and emits, for each one, a row whose cells match ColumnsTitles
 * in order. Both use the same ScaleSetting, so the titles' unit prefix and the scaled values
 * agree.
 */
using ApiClasses.Piramida;
using SELTEVO.MobileApps.Models;
using System.Collections.Generic;
using System.Linq;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
	public class BalanceGroup
	{
		public readonly int Level;
		public readonly GetBalanceResponse Current;
		/// <summary>
		/// Level is padded with spaces to indent the caption by depth. For example, a root has no
		/// indent, its child has two spaces and a grandchild has four.
		/// </summary>
		public string Caption => new string(' ', Level) + Current?.meterPointInfo?.caption;
		public int? BalancedFlowDirectionItemId => Current?.balanceInfo?.balancedFlowDirectionItemId;
		public float? ValueIn => Current.balanceInfo?.valueIn?.value;
		public float? ValueOut => Current.balanceInfo?.valueOut?.value;
		public float? Auxiliaries => Current.balanceInfo?.auxiliaries?.value;
		public float? DisbalanceAbsolute => Current?.balanceInfo?.disbalanceAbsolute?.value;
		public float? DisbalanceInPercent => Current?.balanceInfo?.disbalanceInPercent;
		public readonly BalanceGroup[] Chailds;
		public BalanceGroup(int level, GetBalanceResponse current, IEnumerable<GetBalanceResponse> all)
		{
			Level = level;
			Current = current;

			// Each node rescans the full list to find its children and passes the same list down.
			// A response with a null parentId never becomes a child.
			Chailds = all.Where(b => b.meterPointInfo.parentId != null && b.meterPointInfo.parentId == current.meterPointInfo.id)
				.Select((b)=> new BalanceGroup(level + 2, b, all))
				.ToArray();
		}
		/// <summary>
		/// Yields in pre-order: this node, then each child subtree in the order it was found.
		/// </summary>
		public IEnumerable<BalanceGroup> Flatten()
		{
			yield return this;
			foreach (var b in Chailds.SelectMany(c => c.Flatten()))
				yield return b;

		}
	}
	public class BalanceHelper
	{		
		readonly IEnumerable<BalanceGroup> sourse;
		readonly IEnumerable<ParamertDescription> flowDirection;
		public BalanceHelper( IEnumerable<BalanceGroup> sourse, IEnumerable<ParamertDescription> flowDirection)
		{
			this.sourse = sourse;
			this.flowDirection = flowDirection;
		}
		public string ColumnName(int index)
			=> $"column_{index}";
		public IEnumerable<string> ColumnsTitles(ScaleSetting scaleSetting)
		{
			var meterUnit = ", " + scaleSetting.measurePrefixItem + "Вт*ч";
			yield return "Потребитель/Точка учета";
			yield return "Направление перетока";
			yield return "Принято" + meterUnit;
			yield return "Отдано" + meterUnit;
			yield return "Собственные нужды" + meterUnit;
			yield return "Небалнс" + meterUnit;
			yield return "Небалнс, %";
		}
		/// <summary>
		/// Returns an empty string, not null, when the id is null or matches no known direction.
		/// </summary>
		string GetFlowDirectionName( int? flowDirectionItemId)
		{
			if (flowDirectionItemId == null)
				return "";
			return flowDirection.FirstOrDefault(d => d.id == flowDirectionItemId.Value)?.caption ?? "";
		}
		/// <summary>
		/// Cell order must stay in step with ColumnsTitles: caption, direction, in, out,
		/// auxiliaries, absolute disbalance, percent. The percent cell is not scaled.
		/// </summary>
		public IEnumerable<HelperColumns> Rows(ScaleSetting scaleSetting)
		{
			foreach (var b in sourse)
				yield return new HelperColumns(new object[] { b.Caption, GetFlowDirectionName(b.BalancedFlowDirectionItemId), b.ValueIn.ToScale(scaleSetting), b.ValueOut.ToScale(scaleSetting), b.Auxiliaries.ToScale(scaleSetting), b.DisbalanceAbsolute.ToScale(scaleSetting), b.DisbalanceInPercent });
		}	
	}
}
