using System.Collections.Generic;
using System.Linq;
using ZALNERO.AUD.AUDCommon;
using ZALNERO.AUD.AUDCommon.Enums;

// ReSharper disable once CheckNamespace
namespace ZALNERO.AUD.AUDData.DataSets
{
    public class MldDataSet : List<MLDData>
    {
        /// <summary>
        /// Događaj koji se nastaje nakon uklanjanja podataka monolateralne redukcije selektivne siline govora.
        /// </summary>
        public event MldDataRemovedDelegate MldDataRemoved;

        /// <summary>
        /// Događaj koji se nastaje nakon dodavanja podataka monolateralne redukcije selektivne siline govora.
        /// </summary>
        public event MldDataAddedDelegate MldDataAdded;        

        /// <summary>
        /// Događaj koji se nastaje nakon promjene podataka monolateralne redukcije selektivne siline govora.
        /// </summary>
        public event DataSetChangedDelegate DataSetChanged;

        /// <summary>
        /// Dodaje rezultate monolateralne redukcije selektivne siline govora.
        /// </summary>
        /// <param name="mldData">izlazni podaci monolateralne redukcije selektivne siline govora</param>
        public void Add(MLDData mldData)
        {            
            // Entries with the same frequency are not merged, so duplicates can be stored.
            base.Add(mldData);
            // MldDataAdded fires before DataChanged is hooked, so changes its handlers make to
            // mldData do not reach MldDataChanged. DataSetChanged then fires once.
            if (MldDataAdded != null)
                MldDataAdded(this, mldData);
            mldData.DataChanged += MldDataChanged;
            if (DataSetChanged != null)
                DataSetChanged();
        }

        /// <summary>
        /// Poziva event koji nastaje nakon svake promjene MLD podataka.
        /// </summary>
        /// <param name="obj"></param>
        private void MldDataChanged(MLDData obj)
        {
            if (DataSetChanged != null)
                DataSetChanged();
        }

        /// <summary>
        /// Uklanja MLD krivulje odabrane frekvencije.
        /// </summary>
        /// <param name="frequency">Frekvencija koja se želi ukloniti.</param>
        public bool RemoveCurve(int frequency)
        {
            // With duplicate frequencies, only the first matching entry is removed per call.
            var mldData = this.FirstOrDefault(n => n.Frequency == frequency);

            if (mldData != null)
            {
                Remove(mldData);
                if (MldDataRemoved != null)
                    MldDataRemoved(this, mldData);
                if (DataSetChanged != null)
                    DataSetChanged();
                return true;
            }
            // Raised even when no entry matched, so listeners cannot treat it as proof of a
            // change.
            if (DataSetChanged != null)
                DataSetChanged();
            return false;
        }

        /// <summary>
        /// Koristi se za ponovno popunjavanje kolekcije nakon što je sačuvana sesija učitana iz datoteke
        /// </summary>
        /// <param name="data">Podaci koji se koriste za ponovno popunjavanje postojeće kolekcije</param>
        public void RestoreData(MldDataSet data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                // ResetEvent on the item runs before Add subscribes this set to its DataChanged
                // again.
                data[i].ResetEvent();
                Add(data[i]);
            }
        }

        /// <summary>
        /// Uklanja jedan rezultat monolateralne redukcije selektivne siline govora.
        /// </summary>
        /// <param name="frequency">Frekvencija za koju više ne želimo zapisati rezultat.</param>
        /// <param name="mldSignal">Signal čiji se prag uklanja.</param>
        public bool RemoveThreshold(int frequency, MLDSignal mldSignal)
        {
            // Returns true whenever an entry with this frequency exists, whether or not it held a
            // threshold for mldSignal. The entry itself stays in the list.
            var mldData = this.FirstOrDefault(n => n.Frequency == frequency);

            if (mldData != null)
            {
                mldData.DeleteThreshold(mldSignal);
                if (DataSetChanged != null)
                    DataSetChanged();
                return true;
            }
            if (DataSetChanged != null)
                DataSetChanged();
            return false;
        }

        /// <summary>
        /// Reset MLDDataSet class events to default null
        /// </summary>
        public void ResetEvents()
        {
            // Item events are reset first. DataSetChanged keeps its subscribers.
            foreach (var item in this)
                item.ResetEvent();
            MldDataRemoved = null;
            MldDataAdded = null;
        }
    }
}
