/*
 * Holds what an address template service keeps for each garbage field and quantity field. Each
 * field refers to its defining field and to its service by key only, and carries a list of items,
 * each with a quantity at the address. AddressTemplateService builds these objects when loading
 * and writes them back when saving. CopyFrom copies values into the objects an instance already
 * owns; those owned objects are readonly and are never replaced.
 */
using System;
using Welririx.Core;

namespace Welririx.Billing {

	/// <summary>A garbage field of an address template service, with its pickups and items.</summary>
	public interface IAddressTemplateGarbageField {
		IGarbageField GarbageField { get; }
		IAddressTemplateService AddressTemplateService { get; }
		int NumberOfPickups { get; set; }
		ComponentList<IAddressTemplateGarbageItem> AddressTemplateGarbageItems { get; }

		Result CopyFrom(IAddressTemplateGarbageField source);
	}

	public class AddressTemplateGarbageField : IAddressTemplateGarbageField {
		/// <summary>
		/// The loading and copying code sets only GarbageFieldKey on this object. Its title,
		/// description and other values are not filled in.
		/// </summary>
		private readonly IGarbageField m_garbageField = new GarbageField();
		/// <summary>
		/// Each field owns its own AddressTemplateService instance, which in turn creates its own
		/// AddressTemplate, ServiceOptions and two empty lists. Only its key is used, as a back
		/// reference to the service that holds the field.
		/// </summary>
		private readonly IAddressTemplateService m_addressTemplateService = new AddressTemplateService();
		private readonly ComponentList<IAddressTemplateGarbageItem> m_addressTemplateGarbageItems = new ComponentList<IAddressTemplateGarbageItem>();

		public IGarbageField GarbageField { get { return m_garbageField; } }
		public IAddressTemplateService AddressTemplateService { get { return m_addressTemplateService; } }
		/// <summary>
		/// This is the pickup count for this template service, separate from
		/// GarbageField.NumberOfPickups. SaveGarbageFields stores it in the
		/// AddressTemplateGarbageField row.
		/// </summary>
		public int NumberOfPickups { get; set; }
		public ComponentList<IAddressTemplateGarbageItem> AddressTemplateGarbageItems { get { return m_addressTemplateGarbageItems; } }

		/// <summary>Copies the keys and pickups; the items are shared with the source.</summary>
		public Result CopyFrom(IAddressTemplateGarbageField source) {
			Result result = Result.Success;
			// Only keys are copied, so the source's GarbageField title, description and contents
			// are not carried over.
			m_garbageField.GarbageFieldKey = source.GarbageField.GarbageFieldKey;
			m_addressTemplateService.AddressTemplateServiceKey = source.AddressTemplateService.AddressTemplateServiceKey;
			NumberOfPickups = source.NumberOfPickups;
			// ReplaceWith copies the source list before clearing this one, so passing this same
			// object as the source keeps its items.
			m_addressTemplateGarbageItems.ReplaceWith(source.AddressTemplateGarbageItems);
			return result;
		}
	}

	/// <summary>The quantity of one garbage item at the address.</summary>
	public interface IAddressTemplateGarbageItem {
		IGarbageItem GarbageItem { get; }
		IAddressTemplateService AddressTemplateService { get; }
		int QuantityAtAddress { get; set; }
	}

	public class AddressTemplateGarbageItem : IAddressTemplateGarbageItem {
		/// <summary>
		/// LoadGarbageFields sets only GarbageItemKey here. Capacity, limits and default quantity
		/// are not read with the item.
		/// </summary>
		private readonly IGarbageItem m_garbageItem = new GarbageItem();
		private readonly IAddressTemplateService m_addressTemplateService = new AddressTemplateService();

		public IGarbageItem GarbageItem { get { return m_garbageItem; } }
		public IAddressTemplateService AddressTemplateService { get { return m_addressTemplateService; } }
		/// <summary>
		/// SaveGarbageFields stores this value in the item row's QuantityAtAddress column, and
		/// LoadGarbageFields reads it back.
		/// </summary>
		public int QuantityAtAddress { get; set; }
	}

	/// <summary>A quantity field of an address template service, with its items.</summary>
	public interface IAddressTemplateQtyField {
		IQuantityField QuantityField { get; }
		IAddressTemplateService AddressTemplateService { get; }
		ComponentList<IAddressTemplateQtyItem> AddressTemplateQtyItems { get; }

		Result CopyFrom(IAddressTemplateQtyField source);
	}

	public class AddressTemplateQtyField : IAddressTemplateQtyField {
		private readonly IQuantityField m_quantityField = new QuantityField();
		private readonly IAddressTemplateService m_addressTemplateService = new AddressTemplateService();
		private readonly ComponentList<IAddressTemplateQtyItem> m_addressTemplateQtyItems = new ComponentList<IAddressTemplateQtyItem>();

		public IQuantityField QuantityField { get { return m_quantityField; } }
		public IAddressTemplateService AddressTemplateService { get { return m_addressTemplateService; } }
		public ComponentList<IAddressTemplateQtyItem> AddressTemplateQtyItems { get { return m_addressTemplateQtyItems; } }

		/// <summary>Copies the keys; the items are shared with the source.</summary>
		public Result CopyFrom(IAddressTemplateQtyField source) {
			Result result = Result.Success;
			// As with garbage fields, only the keys come over, not the source's QuantityField
			// title or description.
			m_quantityField.QuantityFieldKey = source.QuantityField.QuantityFieldKey;
			m_addressTemplateService.AddressTemplateServiceKey = source.AddressTemplateService.AddressTemplateServiceKey;
			// The items are the same objects as the source's, so a change to QuantityAtAddress
			// made through either field shows in both.
			m_addressTemplateQtyItems.ReplaceWith(source.AddressTemplateQtyItems);
			return result;
		}
	}

	/// <summary>The quantity of one quantity item at the address.</summary>
	public interface IAddressTemplateQtyItem {
		IQuantityItem QuantityItem { get; }
		IAddressTemplateService AddressTemplateService { get; }
		int QuantityAtAddress { get; set; }
	}

	public class AddressTemplateQtyItem : IAddressTemplateQtyItem {
		/// <summary>
		/// LoadQuantityFields sets only QuantityItemKey on this object. Title, description and
		/// quantity limits are not read.
		/// </summary>
		private readonly IQuantityItem m_quantityItem = new QuantityItem();
		private readonly IAddressTemplateService m_addressTemplateService = new AddressTemplateService();

		public IQuantityItem QuantityItem { get { return m_quantityItem; } }
		public IAddressTemplateService AddressTemplateService { get { return m_addressTemplateService; } }
		/// <summary>
		/// SaveQuantityFields writes this value to the AddressTemplateQtyItem row, and
		/// LoadQuantityFields reads it back.
		/// </summary>
		public int QuantityAtAddress { get; set; }
	}
}
