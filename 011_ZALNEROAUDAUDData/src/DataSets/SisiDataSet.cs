using System.Collections.Generic;
using System.Linq;
using ZALNERO.AUD.AUDCommon;
using ZenveNo.GeneralSuiteAndModuleInterface;

// ReSharper disable once CheckNamespace
namespace ZALNERO.AUD.AUDData.DataSets
{
	/// <summary>
	/// Izračunana rezultata analize odgovora korisnika na tonske uzorke.
	/// </summary>
	public class SisiDataSet : List<SisiData>
	{
		#region Events

		/// <summary>
		/// Događaj koji se nastaje nakon uklanjanja podataka o indeksu osjetljivosti govora koji nose lijevo/desno uho.
		/// </summary>
		public event SisiDataRemovedDelegate SisiDataRemoved;

		/// <summary>
		/// Događaj koji se nastaje nakon dodavanja podataka o indeksu osjetljivosti govora.
		/// </summary>
		public event SisiDataAddedDelegate SisiDataAdded;

		/// <summary>
		/// Događaj koji se nastaje nakon promjene rezultata za određenu frekvenciju.
		/// </summary>
		public event SisiResultChangedDelegate SisiResultChanged;

		/// <summary>
		/// Događaj koji se nastaje nakon promjene podataka o indeksu osjetljivosti govora.
		/// </summary>
		public event DataSetChangedDelegate DataSetChanged;

		#endregion Events

		#region Methods

		/// <summary>
		/// Dodaje rezultat ispitivanja indeksa osjetljivosti govora. 
		/// </summary>
		/// <param name="toneData">izlazni podaci ispitivanja indeksa osjetljivosti govora</param>
		public void Add(SisiData toneData)
		{
			// Provjeri da li vec postoji zapis sa istom frekvencijom
			var existing = this.FirstOrDefault(n => n.EarSide == toneData.EarSide && n.Frequency == toneData.Frequency);
			// Ear side and frequency together form the key, so this method adds at most one entry
			// per pair. Calling Add through a List<SisiData> reference reaches base.Add and skips
			// this check.
			if (existing == null)
			{
				base.Add(toneData);
				if (SisiDataAdded != null)
					SisiDataAdded(this, toneData);
			}
			else
			{
				// Promijeni samo rezultat
				existing.Result = toneData.Result;
				// The passed object is not stored, so listeners receive the entry already in the
				// list.
				if (SisiResultChanged != null)
					SisiResultChanged(this, existing);
			}

			// Raised on both paths, after the specific event.
			if (DataSetChanged != null)
				DataSetChanged();
		}

		/// <summary>
		/// Uklanja krivulju indeksa osjetljivosti govora specifičnu za odabrano uho (left/right).
		/// </summary>
		/// <param name="earSide">Uho čija krivulja indeksa osjetljivosti govora treba biti uklonjena.</param>
		public bool RemoveCurve(EarSide earSide)
		{
			// All entries for the ear are removed per call, and true is returned only when at
			// least one existed.
			var toneData = this.Where(n => n.EarSide == earSide).FirstOrDefault();

			if (toneData != null)
			{
				RemoveAll(n => n.EarSide == earSide);
				if (SisiDataRemoved != null)
					SisiDataRemoved(this, toneData);
				if (DataSetChanged != null)
					DataSetChanged();
				return true;
			}
			// Raised even when nothing was removed, so listeners cannot treat it as proof of a
			// change.
			if (DataSetChanged != null)
				DataSetChanged();
			return false;
		}

		/// <summary>
		/// Uklanja jedan rezultat indeksa osjetljivosti govora.
		/// </summary>
		/// <param name="earSide">Uho.</param>
		/// <param name="frequency">Frekvencija za koju više ne želimo zapisati rezultat.</param>
		public bool RemoveThreshold(EarSide earSide, int frequency)
		{
			var toneData = this.Where(n => n.EarSide == earSide && n.Frequency == frequency).FirstOrDefault();

			if (toneData != null)
			{
				// No SisiDataRemoved is raised when a single threshold is removed.
				Remove(toneData);
				if (DataSetChanged != null)
					DataSetChanged();
				return true;
			}
			if (DataSetChanged != null)
				DataSetChanged();
			return false;
		}

		/// <summary>
		/// Koristi se za ponovno popunjavanje kolekcije nakon što je sačuvana sesija učitana iz datoteke
		/// </summary>
		/// <param name="data">Podaci koji se koriste za ponovno popunjavanje postojeće kolekcije</param>
		public void RestoreData(SisiDataSet data)
		{
			// Goes through Add, so items matching an existing ear and frequency only update its
			// Result. Events fire once per item.
			for (int i = 0; i < data.Count; i++)
				Add(data[i]);
		}

		/// <summary>
		/// Reset SisiDataSet class events to default null
		/// </summary>
		public void ResetEvents()
		{
			// DataSetChanged keeps its subscribers.
			SisiDataAdded = null;
			SisiDataRemoved = null;
			SisiResultChanged = null;
		}

		#endregion Methods
	}
}
