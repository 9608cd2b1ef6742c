/*
 * Shows the flow-direction choices for one balance entry and reports a changed choice through a
 * callback, without keeping the choice itself.
 */
using ApiClasses.Piramida;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
	public class BalancedFlowDirectionViewModel : BaseViewModel
	{
		public readonly GetBalanceResponse Current;
		public string Caption => Current?.meterPointInfo?.caption;
		ParamertDescription[] flowDirections;

		public ParamertDescription[] FlowDirections
		{
			get => flowDirections;
			set => SetProperty(ref flowDirections, value);
		}

		ParamertDescription currentDirection;
		public ParamertDescription CurrentDirection
		{
			get => currentDirection;
			// The new value is never stored, so the getter keeps returning the direction set in
			// the constructor. A change only calls onSelect with the meter point id and the new
			// direction id, and only when both the old and new values are non-null and their ids
			// differ.
			set
			{
				if (currentDirection != null && value != null && currentDirection.id != value.id)
					onSelect?.Invoke(Current.meterPointInfo.id, value.id);
				
			}
		}
		readonly Func< int, int, Task> onSelect;
		public BalancedFlowDirectionViewModel(GetBalanceResponse current, ParamertDescription[] flowDirections, Func<int, int, Task> onSelect)
		{
			Current = current;
			FlowDirections = flowDirections;
			// First throws if no listed direction has the response's balancedFlowDirectionItemId.
			currentDirection = FlowDirections.First(d => d.id == current.balanceInfo.balancedFlowDirectionItemId);
			this.onSelect = onSelect;
			OnPropertyChanged(nameof(CurrentDirection));
		}
		/// <summary>
		/// Re-raises change notifications so a newly shown view reads the current list and
		/// selection again.
		/// </summary>
		public void OnView()
		{
			OnPropertyChanged(nameof(FlowDirections));
			OnPropertyChanged(nameof(CurrentDirection));
		}
	}
}
