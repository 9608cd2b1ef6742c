/*
 * Models one level of a payment receipt's breakdown as a selectable tree node. Each node builds
 * child nodes from the model's nested details and passes every child the same selection callback,
 * plus a flag that is true for all but the first sibling. Changing Selected on any node reports to
 * that one callback, so the owner can keep a single selection across the whole tree by calling
 * UnselectOther from the top.
 */
using SELTEVO.ApiClasses;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class SelectPaymentReceiptDetalsViewModel : PaymentReceiptDetalsViewModel
    {
        private readonly Action<SelectPaymentReceiptDetalsViewModel, bool> onSelect;

        bool selected = false;
        /// <summary>
        /// The callback fires only when the value actually flips (old XOR new), so assigning the
        /// same value again does not call it, including when UnselectOther clears an already
        /// cleared node.
        /// </summary>
        public bool Selected { get => selected; set { var old = selected; SetProperty(ref selected, value); if (old ^ value) onSelect?.Invoke(this, value); } }

        public ICommand SwichSelected => swichSelected ?? (swichSelected = new Command(() => Selected = !Selected));

        ICommand swichSelected;

        public IEnumerable<MeteringDevice> AllMeteringDevices => ToFlatCollection().SelectMany(d => d.MeteringDevices);

        public bool HasMeterPoints
        {
            get
            {
                // d.HasMeterPoints resolves to this same property on each child, so the check
                // recurses through every level.
                return base.HasMeterPoints || Detals.Any(d => d.HasMeterPoints);
            }
        }

        /// <summary>
        /// Yields this node and every node below it, so AllMeteringDevices and the "any selected"
        /// check see all levels.
        /// </summary>
        public IEnumerable<SelectPaymentReceiptDetalsViewModel> ToFlatCollection()
        {
            yield return this;

            // Order is depth-first, parent before its children.
            foreach (var item in Detals.SelectMany(d => d.ToFlatCollection()))
                yield return item;
        }

        public bool ShowDatals => detalsViewModels.Length > 0;

        /// <summary>
        /// With value true, this clears every selected node except sourse in this subtree; with
        /// value false, it changes nothing and only walks the children.
        /// </summary>
        public void UnselectOther(object sourse, bool value)
        {
            if (sourse != this && value && Selected)
                Selected = false;

            foreach (var item in Detals)
                item.UnselectOther(sourse, value);
        }

        /// <summary>
        /// A fresh collection is built on each read, but it wraps the same node objects, so their
        /// selection state persists.
        /// </summary>
        public ObservableCollection<SelectPaymentReceiptDetalsViewModel> Detals => new ObservableCollection<SelectPaymentReceiptDetalsViewModel>(detalsViewModels);

        SelectPaymentReceiptDetalsViewModel[] detalsViewModels;

        public bool IsnFirst { get; private set; }

        public SelectPaymentReceiptDetalsViewModel(PaymentReceiptDetals model, string finName, Action<SelectPaymentReceiptDetalsViewModel, bool> onSelect, bool isNotFirst) : base(model, finName)
        {
            this.onSelect = onSelect;

            IsnFirst = isNotFirst;

            if (model.Detals != null)
            {
                detalsViewModels = model.Detals.Select((d,i) => new SelectPaymentReceiptDetalsViewModel(d, finName, onSelect, (i > 0))).ToArray();
            }
            else
            {
                detalsViewModels = new SelectPaymentReceiptDetalsViewModel[0];
            }
        }
    }
}
