/*
 * Keeps a list of ToneData curves and caches three derived values per ear: CPT, PTA_AC and PTA_BC.
 * double.MinValue in a cache means no value. Curve changes reach the set through a handler that
 * Add subscribes on each curve, and removals go through RemoveCurve and RemoveThreshold. Each path
 * recalculates the affected ear and raises a change event only when a cached number actually
 * differs. The Get*Value methods also recalculate before reading, so callers see current values
 * even after Add, which does not recalculate anything itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALNERO.AUD.AUDData.DataSets;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDData.DataSets
{
    public class ToneDataSet : List<ToneData>
    {
        #region Variables & Properties

        /// <summary>
        /// Starts empty, so GetPTA_AC returns double.MinValue until a frequency set is assigned
        /// through SetFletcherFrequencies_AC.
        /// </summary>
        IEnumerable<int> ferquencies_AC = new List<int>();
        /// <summary>
        /// Assigning replaces the whole set and immediately recalculates the Left and Right air
        /// values, raising PTA_AC_Changed for each ear whose value moves; the Undefined entry is
        /// not recalculated here.
        /// </summary>
        public IEnumerable<int> SetFletcherFrequencies_AC
        {
            get
            {
                return ferquencies_AC;
            }
            set
            {
                ferquencies_AC = value;
                RecalculatePTA_AC(EarSide.Left);
                RecalculatePTA_AC(EarSide.Right);
            }
        }

        /// <summary>
        /// Starts empty, so GetPTA_BC returns double.MinValue, and HasAllData_BC has no frequencies
        /// left to cover, until a set is assigned.
        /// </summary>
        IEnumerable<int> frequencies_BC = new List<int>();
        /// <summary>
        /// Assigning recalculates bone values for Left and then Right; because RecalculatePTA_BC
        /// can copy one ear's value into the other, the order of these two calls decides which copy
        /// happens first.
        /// </summary>
        public IEnumerable<int> SetFletcherFrequencies_BC
        {
            get
            {
                return frequencies_BC;
            }
            set
            {
                frequencies_BC = value;
                RecalculatePTA_BC(EarSide.Left);
                RecalculatePTA_BC(EarSide.Right);
            }
        }

        /// <summary>
        /// Per-ear caches pre-seeded for Left, Right and Undefined with the double.MinValue
        /// sentinel, so the indexer reads in the Recalculate methods find a key for those three
        /// sides.
        /// </summary>
        readonly Dictionary<EarSide, double> CPT = new Dictionary<EarSide, double>() { { EarSide.Left, double.MinValue }, { EarSide.Right, double.MinValue }, { EarSide.Undefined, double.MinValue } };
        readonly Dictionary<EarSide, double> PTA_AC = new Dictionary<EarSide, double>() { { EarSide.Left, double.MinValue }, { EarSide.Right, double.MinValue }, { EarSide.Undefined, double.MinValue } };
        readonly Dictionary<EarSide, double> PTA_BC = new Dictionary<EarSide, double>() { { EarSide.Left, double.MinValue }, { EarSide.Right, double.MinValue }, { EarSide.Undefined, double.MinValue } };

        /// <summary>
        /// Backing delegates for the custom event accessors; raise sites read these fields directly
        /// and null-check them before invoking.
        /// </summary>
        PTAChangedDelegate ptaAcChanged;
        PTAChangedDelegate ptaBcChanged;

        CPTChangedDelegate cptChanged;

        DataSetChangedDelegate datasetChanged;

        ToneDataRemovedDelegate toneDataRemoved;

        ToneDataAddedDelegate toneDataAdded;

        #endregion

        #region Event Definitions

        /// <summary>
        /// Each accessor reads the current delegate, builds a combined or reduced one, and
        /// publishes it with CompareExchange only if the field still holds the value read;
        /// otherwise it retries, so concurrent subscriptions are not lost.
        /// </summary>
        public event PTAChangedDelegate PTA_AC_Changed
        {
            add
            {
                PTAChangedDelegate preHandler;
                PTAChangedDelegate newHandler;
                do
                {
                    preHandler = ptaAcChanged;
                    newHandler = (PTAChangedDelegate)System.Delegate.Combine(preHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<PTAChangedDelegate>(ref ptaAcChanged, newHandler, preHandler) != preHandler);
            }
            remove
            {
                PTAChangedDelegate preHandler;
                PTAChangedDelegate newHandler;
                do
                {
                    preHandler = ptaAcChanged;
                    newHandler = (PTAChangedDelegate)System.Delegate.Remove(preHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<PTAChangedDelegate>(ref ptaAcChanged, newHandler, preHandler) != preHandler);
            }
        }

        /// <summary>
        /// Raised with an ear side and its new bone value, including when RecalculatePTA_BC copies
        /// one ear's value into the other ear.
        /// </summary>
        public event PTAChangedDelegate PTA_BC_Changed
        {
            add
            {
                PTAChangedDelegate preHandler;
                PTAChangedDelegate newHandler;
                do
                {
                    preHandler = ptaBcChanged;
                    newHandler = (PTAChangedDelegate)System.Delegate.Combine(preHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<PTAChangedDelegate>(ref ptaBcChanged, newHandler, preHandler) != preHandler);
            }
            remove
            {
                PTAChangedDelegate preHandler;
                PTAChangedDelegate newHandler;
                do
                {
                    preHandler = ptaBcChanged;
                    newHandler = (PTAChangedDelegate)System.Delegate.Remove(preHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<PTAChangedDelegate>(ref ptaBcChanged, newHandler, preHandler) != preHandler);
            }
        }

        /// <summary>
        /// Raised by RecalculateCPT when an ear's CPT changes, and unconditionally with
        /// double.MinValue when that ear has no matching curve.
        /// </summary>
        public event CPTChangedDelegate CPTChanged
        {
            add
            {
                CPTChangedDelegate preHandler;
                CPTChangedDelegate newHandler;
                do
                {
                    preHandler = cptChanged;
                    newHandler = (CPTChangedDelegate)System.Delegate.Combine(preHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<CPTChangedDelegate>(ref cptChanged, newHandler, preHandler) != preHandler);
            }
            remove
            {
                CPTChangedDelegate preHandler;
                CPTChangedDelegate newHandler;
                do
                {
                    preHandler = cptChanged;
                    newHandler = (CPTChangedDelegate)System.Delegate.Remove(preHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<CPTChangedDelegate>(ref cptChanged, newHandler, preHandler) != preHandler);
            }
        }

        /// <summary>
        /// Parameterless notification raised after adds, removals, curve edits and the bone copy.
        /// </summary>
        public event DataSetChangedDelegate DataSetChanged
        {
            add
            {
                DataSetChangedDelegate preHandler;
                DataSetChangedDelegate newHandler;
                do
                {
                    preHandler = datasetChanged;
                    newHandler = (DataSetChangedDelegate)System.Delegate.Combine(preHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<DataSetChangedDelegate>(ref datasetChanged, newHandler, preHandler) != preHandler);
            }
            remove
            {
                DataSetChangedDelegate preHandler;
                DataSetChangedDelegate newHandler;
                do
                {
                    preHandler = datasetChanged;
                    newHandler = (DataSetChangedDelegate)System.Delegate.Remove(preHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<DataSetChangedDelegate>(ref datasetChanged, newHandler, preHandler) != preHandler);
            }
        }

        /// <summary>
        /// Raised by RemoveCurve before the cached values are recalculated.
        /// </summary>
        public event ToneDataRemovedDelegate ToneDataRemoved
        {
            add
            {
                ToneDataRemovedDelegate preHandler;
                ToneDataRemovedDelegate newHandler;
                do
                {
                    preHandler = toneDataRemoved;
                    newHandler = (ToneDataRemovedDelegate)System.Delegate.Combine(preHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<ToneDataRemovedDelegate>(ref toneDataRemoved, newHandler, preHandler) != preHandler);
            }
            remove
            {
                ToneDataRemovedDelegate preHandler;
                ToneDataRemovedDelegate newHandler;
                do
                {
                    preHandler = toneDataRemoved;
                    newHandler = (ToneDataRemovedDelegate)System.Delegate.Remove(preHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<ToneDataRemovedDelegate>(ref toneDataRemoved, newHandler, preHandler) != preHandler);
            }
        }

        /// <summary>
        /// Raised by Add after the curve is already in the list and subscribed.
        /// </summary>
        public event ToneDataAddedDelegate ToneDataAdded
        {
            add
            {
                ToneDataAddedDelegate preHandler;
                ToneDataAddedDelegate newHandler;
                do
                {
                    preHandler = toneDataAdded;
                    newHandler = (ToneDataAddedDelegate)System.Delegate.Combine(preHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<ToneDataAddedDelegate>(ref toneDataAdded, newHandler, preHandler) != preHandler);
            }
            remove
            {
                ToneDataAddedDelegate preHandler;
                ToneDataAddedDelegate newHandler;
                do
                {
                    preHandler = toneDataAdded;
                    newHandler = (ToneDataAddedDelegate)System.Delegate.Remove(preHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<ToneDataAddedDelegate>(ref toneDataAdded, newHandler, preHandler) != preHandler);
            }
        }

        #endregion

        #region Methods

        #region Add remove data OK

        /// <summary>
        /// This hides List.Add rather than overriding it, so only calls made through a ToneDataSet
        /// reference subscribe the change handler and raise events. Cached values are not
        /// recalculated here; they update on the next curve change, removal or Get*Value call.
        /// </summary>
        public void Add(ToneData toneData)
        {
            base.Add(toneData);
            // Adding the same instance twice subscribes twice; RemoveCurve detaches one
            // subscription by building an equal delegate to the same method on the same set.
            toneData.ToneDataChanged += new ToneDataChangedDelegate(toneData_ToneDataChanged);

            if (toneDataAdded != null)
                toneDataAdded(this, toneData);

            if (datasetChanged != null)
                datasetChanged();
        }

        /// <summary>
        /// Air and None curves feed both CPT and the air average, and bone curves feed only the
        /// bone average. Any other conduction type only raises DataSetChanged.
        /// </summary>
        void toneData_ToneDataChanged(ToneData td, ToneDataChangeType changeType, TonePoint tonePoint)
        {
            if (td.Conduction == ConductionTypes.Air || td.Conduction == ConductionTypes.None)
            {
                RecalculateCPT(td.Earside);
                RecalculatePTA_AC(td.Earside);
            }

            else if (td.Conduction == ConductionTypes.Bone)
            {
                RecalculatePTA_BC(td.Earside);
            }

            if (datasetChanged != null)
                datasetChanged();
        }

        /// <summary>
        /// The candidates are curves on this ear that hold a threshold at the given frequency and
        /// intensity. The conduction type only narrows the choice when more than one curve matches.
        /// Example: if only a bone curve has 1000/40, it is removed even when conductionType is
        /// Air; if two curves match and neither has the requested type, the result is false.
        /// </summary>
        public bool RemoveCurve(EarSide earSide, int frequency, int intensity, ConductionTypes conductionType)
        {
            var query = this.Where(toneData => toneData.Earside == earSide && toneData.FindThreshold(frequency, intensity) != null);
            if (this.Where(toneData => toneData.Earside == earSide && toneData.FindThreshold(frequency, intensity) != null).Count() > 1)
                query = query.Where(toneData => toneData.Conduction == conductionType);
            var result = query.FirstOrDefault();
            return result != null && RemoveCurve(result);
        }

        /// <summary>
        /// Scans every matching curve and every point in it, so when several points match the last
        /// one found wins. The masked flag selects which status and intensity pair is compared and
        /// returned; the result is double.MinValue when nothing matches.
        /// </summary>
        public double GetIntensity(EarSide earSide, ConductionTypes conductionType, ThresholdStatus thresholdStatus, SubMeasurementTypes subMeasurementTypes, THCondidtion tHCondidtion, bool masked, double frequency)
        {
            double intensity = double.MinValue;

            foreach (var query in this.Where(q => q.Earside == earSide && q.Conduction == conductionType && q.SubMeasurementtype == subMeasurementTypes && q.THCondition == tHCondidtion).ToList())
            {
                if (masked)
                {
                    foreach (var tp in query.Curve)
                    {
                        if (tp.Frequency == frequency && tp.MaskedThresholdStatus == thresholdStatus)
                        {
                            intensity = tp.MaskedThersholdIntensity;
                        }
                    }
                }
                else
                {
                    foreach (var tp in query.Curve)
                    {
                        if (tp.Frequency == frequency && tp.UmaskedThresholdStatus == thresholdStatus)
                        {
                            intensity = tp.UnmaskedIntensity;
                        }
                    }
                }
            }
            return intensity;
        }

        /// <summary>
        /// Has no sub-measurement or condition filter, compares the masked status but returns
        /// tp.Intensity, and with no match returns int.MinValue widened to double (-2147483648),
        /// not double.MinValue.
        /// </summary>
        public double GetIntensity(EarSide earSide, ConductionTypes conductionType, ThresholdStatus thresholdStatus, double frequency)
        {
            double intensity = int.MinValue;

            foreach (var query in this.Where(q => q.Earside == earSide && q.Conduction == conductionType).ToList())
            {
                foreach (var tp in query.Curve)
                {
                    if (tp.Frequency == frequency && tp.MaskedThresholdStatus == thresholdStatus)
                    {
                        intensity = tp.Intensity;
                    }
                }
            }
            return intensity;
        }

        /// <summary>
        /// The handler is detached first, so later edits to the removed curve no longer trigger
        /// recalculation here. The result is true for any non-null argument, whether or not
        /// List.Remove found it. ToneDataRemoved and DataSetChanged fire before the three caches
        /// are recalculated for the curve's ear.
        /// </summary>
        public bool RemoveCurve(ToneData toneData)
        {
            if (toneData != null)
            {
                toneData.ToneDataChanged -= new ToneDataChangedDelegate(toneData_ToneDataChanged);

                this.Remove(toneData);

                if (toneDataRemoved != null)
                    toneDataRemoved(this, toneData);

                if (datasetChanged != null)
                    datasetChanged();

                RecalculateCPT(toneData.Earside);
                RecalculatePTA_AC(toneData.Earside);
                RecalculatePTA_BC(toneData.Earside);

                return true;
            }

            if (datasetChanged != null)
                datasetChanged();

            return false;
        }

        /// <summary>
        /// The curve objects themselves move into this set. Each goes through ResetEvent before Add
        /// subscribes this set's handler and raises ToneDataAdded and DataSetChanged once per
        /// curve.
        /// </summary>
        public void RestoreData(ToneDataSet data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                data[i].ResetEvent();
                this.Add(data[i]);
            }
        }

        #endregion

        #region Remove threshold OK

        /// <summary>
        /// Picks the curve with the same rule as RemoveCurve. A curve left with no points is
        /// removed entirely, which already recalculates that curve's ear. The three recalculations
        /// below then run for earSide again and raise events only if values still differ.
        /// </summary>
        public bool RemoveThreshold(EarSide earSide, int frequency, int intensity, ConductionTypes conductionType)
        {
            var query = this.Where(toneData => toneData.Earside == earSide && toneData.FindThreshold(frequency, intensity) != null);

            if (this.Where(toneData => toneData.Earside == earSide && toneData.FindThreshold(frequency, intensity) != null).Count() > 1)
                query = query.Where(toneData => toneData.Conduction == conductionType);

            ToneData result = query.FirstOrDefault();

            if (result != null)
            {
                result.DeleteThreshold(frequency, intensity);

                if (result.Curve.Count < 1)
                    RemoveCurve(result);

                RecalculateCPT(earSide);
                RecalculatePTA_AC(earSide);
                RecalculatePTA_BC(earSide);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Finds the first curve whose Curve contains this point by its equality. No cached value
        /// is recalculated and an emptied curve is kept; any update depends on what DeleteThreshold
        /// raises through ToneDataChanged.
        /// </summary>
        public bool RemoveThreshold(TonePoint TonePoint)
        {
            ToneData toneData = this.FirstOrDefault(q => q.Curve.Contains(TonePoint));
            if (toneData == null)
                return false;

            toneData.DeleteThreshold(TonePoint.Frequency, TonePoint.Intensity);
            return true;
        }

        /// <summary>
        /// Same lookup as the overload above; the Masked flag is passed on so DeleteThreshold can
        /// limit which threshold of the point it deletes.
        /// </summary>
        public bool RemoveThreshold(TonePoint TonePoint, bool Masked)
        {
            ToneData toneData = this.FirstOrDefault(q => q.Curve.Contains(TonePoint));
            if (toneData == null)
                return false;

            toneData.DeleteThreshold(TonePoint.Frequency, TonePoint.Intensity, Masked);
            return true;
        }

        #endregion

        /// <summary>
        /// Recalculating first means reading a value can itself raise CPTChanged, and likewise the
        /// PTA getters below can raise their change events.
        /// </summary>
        public double GetCPTValue(EarSide earSide)
        {
            RecalculateCPT(earSide);
            return CPT[earSide];
        }

        public double GetPTA_AC_Value(EarSide earSide)
        {
            RecalculatePTA_AC(earSide);
            return PTA_AC[earSide];
        }

        public double GetPTA_BC_Value(EarSide earSide)
        {
            RecalculatePTA_BC(earSide);
            return PTA_BC[earSide];
        }

        /// <summary>
        /// Uses the last Air or None curve with sub-measurement RT on this ear. CPT_AMA.GetIndex
        /// results are summed for thresholds found at 500, 1000, 2000 and 4000; a missing frequency
        /// adds nothing. Example: thresholds only at 500 and 1000 give the sum of those two
        /// indexes.
        /// </summary>
        private void RecalculateCPT(EarSide earSide)
        {
            ToneData toneData = null;

            foreach (var data in this)
                if ((data.Conduction == ConductionTypes.Air || data.Conduction == ConductionTypes.None)
                    && data.SubMeasurementtype == SubMeasurementTypes.RT && data.Earside == earSide)
                    toneData = data;

            // Without such a curve the value is reset and the event fires even if the cache
            // already held double.MinValue.
            if (toneData == null)
            {
                if (CPT.ContainsKey(earSide))
                    CPT[earSide] = double.MinValue;
                else
                    CPT.Add(earSide, double.MinValue);

                if (cptChanged != null)
                    cptChanged(earSide, double.MinValue);
                return;
            }

            var cpt = new CPT_AMA();
            double newCPT = 0;

            TonePoint TonePoint = null;

            // One probe point is reused for all four lookups, and only its frequency changes
            // between them. The other constructor values are passed as they stand, and
            // FindThreshold fills TonePoint through ref when it returns something other than -1.
            TonePoint tonepoint = new TonePoint(500, int.MinValue, int.MinValue, (ThresholdStatus)(-1), "", ConductionTypes.All);
            tonepoint.Frequency = 500;

            if (toneData.FindThreshold(tonepoint, ref TonePoint) != -1)
                newCPT += cpt.GetIndex(TonePoint.Frequency, TonePoint.GetMostValuableIntensity());

            tonepoint.Frequency = 1000;
            if (toneData.FindThreshold(tonepoint, ref TonePoint) != -1)
                newCPT += cpt.GetIndex(TonePoint.Frequency, TonePoint.GetMostValuableIntensity());

            tonepoint.Frequency = 2000;
            if (toneData.FindThreshold(tonepoint, ref TonePoint) != -1)
                newCPT += cpt.GetIndex(TonePoint.Frequency, TonePoint.GetMostValuableIntensity());

            tonepoint.Frequency = 4000;
            if (toneData.FindThreshold(tonepoint, ref TonePoint) != -1)
                newCPT += cpt.GetIndex(TonePoint.Frequency, TonePoint.GetMostValuableIntensity());

            // An unchanged sum leaves the cache alone and raises no event.
            if (CPT[toneData.Earside] == newCPT)
                return;

            CPT[toneData.Earside] = newCPT;

            if (cptChanged != null)
                cptChanged(toneData.Earside, newCPT);
        }

        /// <summary>
        /// Writes the cache and raises PTA_AC_Changed only when the freshly computed average
        /// differs from the cached one, including changes to or from double.MinValue.
        /// </summary>
        private void RecalculatePTA_AC(EarSide earSide)
        {
            double newPTA_AC = GetPTA_AC(earSide);

            if (newPTA_AC == PTA_AC[earSide])
                return;

            PTA_AC[earSide] = newPTA_AC;

            if (ptaAcChanged != null)
                ptaAcChanged(earSide, newPTA_AC);
        }

        /// <summary>
        /// Computes each ear's own bone average, then shares a value across ears. If only this ear
        /// has one and HasAllData_BC(this ear) holds, it is copied to the other ear. If only the
        /// other ear has one and HasAllData_BC(other ear) holds, it is copied to this ear.
        /// Otherwise this ear gets its own value. For Undefined the other ear is Right.
        /// </summary>
        private void RecalculatePTA_BC(EarSide earSide)
        {
            EarSide otherEarSide = earSide == EarSide.Right ? EarSide.Left : EarSide.Right;

            double newPTA_BC_ThisEar = GetPTA_BC(earSide);
            double newPTA_BC_OtherEar = GetPTA_BC(otherEarSide);

            bool foundBothEars = false;

            // use this ear's value for the other ear if we can.
            if (newPTA_BC_ThisEar != double.MinValue && newPTA_BC_OtherEar == double.MinValue
            && HasAllData_BC(earSide))
            {
                foundBothEars = true;

                if (newPTA_BC_ThisEar != PTA_BC[otherEarSide])
                {
                    PTA_BC[otherEarSide] = newPTA_BC_ThisEar;
                    if (ptaBcChanged != null)
                        ptaBcChanged(otherEarSide, newPTA_BC_ThisEar);
                }
            }

            // use the other ear's value for this ear if we can.
            if (newPTA_BC_ThisEar == double.MinValue && newPTA_BC_OtherEar != double.MinValue
                   && HasAllData_BC(otherEarSide))
            {
                if (newPTA_BC_OtherEar != PTA_BC[earSide])
                {
                    PTA_BC[earSide] = newPTA_BC_OtherEar;
                    if (ptaBcChanged != null)
                        ptaBcChanged(earSide, newPTA_BC_OtherEar);
                }
            }
            else
            {
                if (newPTA_BC_ThisEar != PTA_BC[earSide])
                {
                    PTA_BC[earSide] = newPTA_BC_ThisEar;
                    if (ptaBcChanged != null)
                        ptaBcChanged(earSide, newPTA_BC_ThisEar);
                }

                // if the other ear has no own value any more, clear it, too.
                if (newPTA_BC_OtherEar == double.MinValue && PTA_BC[otherEarSide] != double.MinValue && !foundBothEars)
                {
                    PTA_BC[otherEarSide] = newPTA_BC_OtherEar;
                    if (ptaBcChanged != null)
                        ptaBcChanged(otherEarSide, newPTA_BC_OtherEar);
                }
            }
        }

        /// <summary>
        /// Averages GetMostValuableIntensity of the chosen point at each configured bone frequency.
        /// Any frequency without a heard point, or an empty set, yields double.MinValue. Example:
        /// the set {500, 1000, 2000} with values 20, 30 and 40 gives 90 / 3 = 30. A frequency
        /// listed twice is added and counted twice.
        /// </summary>
        private double GetPTA_BC(EarSide earSide)
        {
            List<TonePoint> freqs = GetAllFreqs_BC(earSide);

            if (!frequencies_BC.Any())
                return double.MinValue;

            double pta = 0;
            foreach (int frequency in frequencies_BC)
            {
                var p = freqs.FirstOrDefault(q => q.Frequency == frequency);
                if (p == null)
                    return double.MinValue;

                pta += p.GetMostValuableIntensity();
            }


            return pta / frequencies_BC.Count();
        }

        /// <summary>
        /// Same averaging as GetPTA_BC, over the air and None points and the air frequency set.
        /// </summary>
        private double GetPTA_AC(EarSide earSide)
        {
            List<TonePoint> freqs = GetAllFreqs_AC(earSide);

            if (!ferquencies_AC.Any())
                return double.MinValue;
            
            double pta = 0;
            foreach (int frequency in ferquencies_AC)
            {
                var p = freqs.FirstOrDefault(q => q.Frequency == frequency);
                if (p == null)
                    return double.MinValue;

                pta += p.GetMostValuableIntensity();
            }

            return pta / ferquencies_AC.Count();
        }

        /// <summary>
        /// Returns true only when three things hold: the other ear has no heard bone threshold,
        /// masked or unmasked; this ear has no heard masked bone threshold; and this ear's unmasked
        /// heard bone thresholds cover every configured bone frequency. With an empty frequency set
        /// the last check passes trivially.
        /// </summary>
        private bool HasAllData_BC(EarSide earSide)
        {
            EarSide otherEarSide = earSide == EarSide.Right ? EarSide.Left : EarSide.Right;
            List<ToneData> datas = this.Where(q => q.Earside == earSide && q.Conduction == ConductionTypes.Bone).ToList();
            List<ToneData> datasOtherEar = this.Where(q => q.Earside == otherEarSide && q.Conduction == ConductionTypes.Bone).ToList();

            foreach (var q in datasOtherEar)
            {
                // && binds tighter than ||, so this counts points that have a heard masked
                // threshold or a heard unmasked threshold.
                if (q.Curve.Where(m => m.HasMaskedThreshold && m.MaskedThresholdStatus == ThresholdStatus.Heard || m.HasUnmaskedThreshold && m.UmaskedThresholdStatus == ThresholdStatus.Heard).ToList().Count() > 0)
                    return false; //the other ear must not have valid bone thresholds of its own
            }
            foreach (var q in datas)
            {
                if (q.Curve.Where(m => m.HasMaskedThreshold && m.MaskedThresholdStatus == ThresholdStatus.Heard).ToList().Count() > 0)
                        return false;
            }

            // Each matching threshold removes one occurrence from this working copy, so a
            // frequency listed twice in the set needs two matching thresholds before the list can
            // empty.
            List<int> fr = frequencies_BC.ToList();//getting all the fletcher frequencies

            foreach (var q in datas)
                foreach (var m in q.Curve.Where(w => (w.HasUnmaskedThreshold && w.UmaskedThresholdStatus == ThresholdStatus.Heard)).ToList())
                {
                    if (frequencies_BC.Contains((int)m.Frequency) && m.UmaskedThresholdStatus == ThresholdStatus.Heard) //substract them with all the unmask curve datas we have
                        fr.Remove((int)m.Frequency);
                }
            if (fr.Count == 0)//see how many fletcher frequency we are left with, if 0 return true
                return true;

            return false;

        }

        /// <summary>
        /// Builds at most one point per air frequency from all Air and None curves on the ear,
        /// keeping only points with a heard threshold. On a frequency clash a masked-only newcomer
        /// replaces an unmasked-only holder, and an existing masked holder is kept against an
        /// unmasked newcomer. Between two masked-only points the lower masked intensity wins, and
        /// between two unmasked-only points the lower unmasked intensity wins.
        /// </summary>
        private List<TonePoint> GetAllFreqs_AC(EarSide earSide)
        {
            List<ToneData> datas = this.Where(q => q.Earside == earSide && (q.Conduction == ConductionTypes.Air || q.Conduction == ConductionTypes.None)).ToList();
            List<TonePoint> points = new List<TonePoint>();
            foreach (var data in datas)
                foreach (var q in data.Curve.Where(q => ferquencies_AC.Contains((int)q.Frequency) && ((q.HasMaskedThreshold && q.MaskedThresholdStatus == ThresholdStatus.Heard) || (q.HasUnmaskedThreshold && q.UmaskedThresholdStatus == ThresholdStatus.Heard))).ToList())
                {
                    if (points.Count(r => r.Frequency == q.Frequency) > 0)
                    {
                        TonePoint exTonePoint = points.FirstOrDefault(r => r.Frequency == q.Frequency);
                        // The Has flags are tested without looking at the status. When the held
                        // point has a masked threshold and the newcomer has an unmasked one, the
                        // held point is kept, which also covers the case where both points have
                        // both kinds.
                        if (!exTonePoint.HasMaskedThreshold || !q.HasUnmaskedThreshold)
                        {
                            if (exTonePoint.HasUnmaskedThreshold && q.HasMaskedThreshold)
                            {
                                points.Remove(exTonePoint);
                                points.Add(q);
                            }
                            else if (exTonePoint.HasMaskedThreshold && q.HasMaskedThreshold)
                            {
                                if (exTonePoint.MaskedThersholdIntensity > q.MaskedThersholdIntensity)
                                {
                                    points.Remove(exTonePoint);
                                    points.Add(q);
                                }
                            }
                            else if (exTonePoint.HasUnmaskedThreshold && q.HasUnmaskedThreshold)
                            {
                                // Example: the held point is unmasked 40 and the newcomer is
                                // unmasked 35, so the newcomer replaces it. Replacing removes and
                                // re-appends, which only changes list order, because lookups go by
                                // frequency.
                                if (exTonePoint.UnmaskedIntensity > q.UnmaskedIntensity)
                                {
                                    points.Remove(exTonePoint);
                                    points.Add(q);
                                }
                            }
                        }
                    }
                    else
                    {
                        points.Add(q);
                    }
                }

            return points;
        }

        /// <summary>
        /// Same selection and tie-breaking as GetAllFreqs_AC, applied to bone curves and the bone
        /// frequency set.
        /// </summary>
        private List<TonePoint> GetAllFreqs_BC(EarSide earSide)
        {
            List<ToneData> datas = this.Where(q => q.Earside == earSide && q.Conduction == ConductionTypes.Bone).ToList();
            List<TonePoint> points = new List<TonePoint>();
            foreach (var data in datas)
                foreach (var q in data.Curve.Where(q => frequencies_BC.Contains((int)q.Frequency) && ((q.HasMaskedThreshold && q.MaskedThresholdStatus == ThresholdStatus.Heard) || (q.HasUnmaskedThreshold && q.UmaskedThresholdStatus == ThresholdStatus.Heard))).ToList())
                {
                    if (points.Count(r => r.Frequency == q.Frequency) > 0)
                    {
                        TonePoint exTonePoint = points.FirstOrDefault(r => r.Frequency == q.Frequency);

                        if (!exTonePoint.HasMaskedThreshold || !q.HasUnmaskedThreshold)
                        {
                            if (exTonePoint.HasUnmaskedThreshold && q.HasMaskedThreshold)
                            {
                                points.Remove(exTonePoint);
                                points.Add(q);
                            }
                            else if (exTonePoint.HasMaskedThreshold && q.HasMaskedThreshold)
                            {
                                if (exTonePoint.MaskedThersholdIntensity > q.MaskedThersholdIntensity)
                                {
                                    points.Remove(exTonePoint);
                                    points.Add(q);
                                }
                            }
                            else if (exTonePoint.HasUnmaskedThreshold && q.HasUnmaskedThreshold)
                            {
                                if (exTonePoint.UnmaskedIntensity > q.UnmaskedIntensity)
                                {
                                    points.Remove(exTonePoint);
                                    points.Add(q);
                                }
                            }
                        }
                    }
                    else
                    {
                        points.Add(q);
                    }
                }

            return points;
        }

        /// <summary>
        /// Clones every bone curve through CloneWithNoMasking and moves each clone to the opposite
        /// ear; Undefined stays Undefined. Clones are collected first because adding inside the
        /// first loop would grow Count and make the loop visit the new clones.
        /// </summary>
        public void CopyBoneDataToOtherEar()
        {
            List<ToneData> notMaskedBCData = new List<ToneData>();

            for (int i = 0; i < this.Count; i++)
            {
                if ((this[i].Conduction == ConductionTypes.Bone))
                {
                    ToneData td = (ToneData)this[i].CloneWithNoMasking();
                    td.ResetEvent();
                    if (td.Earside == EarSide.Right)
                        td.Earside = EarSide.Left;
                    else if (td.Earside == EarSide.Left)
                        td.Earside = EarSide.Right;

                    notMaskedBCData.Add(td);
                }
            }

            for (int i = 0; i < notMaskedBCData.Count; i++)
            {
                // Each Add raises ToneDataAdded and DataSetChanged, and one more DataSetChanged
                // follows the loop. No bone average is recalculated here; that happens on the next
                // change, removal or GetPTA_BC_Value call.
                this.Add(notMaskedBCData[i]);
            }

            if (datasetChanged != null)
                datasetChanged();
        }

        /// <summary>
        /// Assigns the backing fields directly, bypassing the CompareExchange accessors, and clears
        /// only the air, CPT, added and removed subscribers; ptaBcChanged and datasetChanged keep
        /// theirs. Each curve then gets ResetEvent.
        /// </summary>
        public void ResetEvents()
        {
            ptaAcChanged = null;
            cptChanged = null;
            toneDataAdded = null;
            toneDataRemoved = null;

            foreach (var toneData in this)
            {
                toneData.ResetEvent();
            }
        }

        #endregion
    }
}
