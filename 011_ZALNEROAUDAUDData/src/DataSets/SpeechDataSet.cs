/*
 * Holds a list of speech curves and tells subscribers when curves are added or removed, or when
 * any curve inside reports a change. Add and Remove call the base list operation first. They then
 * raise the matching added or removed event, followed by DataSetChanged. Add also subscribes to
 * each curve's own change event, so edits inside a curve reach listeners as DataSetChanged. Lookup
 * helpers pick curves or points by ear side, conduction type and distance in intensity/score
 * space. RestoreData copies curves in through Add so that each one is wired to this set.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZALNERO.AUD.AUDData.Interfaces;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDData.DataSets
{
    public class SpeechDataSet : List<SpeechData>, ISpeechDataSet
    {
        #region Events

        #region SpeechDataRemoved
        /// <summary>
        /// Backing field that the raise sites read directly; it stays null while there are no
        /// subscribers.
        /// </summary>
        private SpeechDataRemovedDelegate speechDataRemoved;

        public event SpeechDataRemovedDelegate SpeechDataRemoved
        {
            // Lock-free subscribe: read the current handler list, build a combined one, and store
            // it only if the field still holds what was read. If another thread swapped it
            // meanwhile, CompareExchange returns the newer value and the loop retries with it, so
            // no concurrent subscription is lost.
            add
            {
                SpeechDataRemovedDelegate rvDelegate;
                SpeechDataRemovedDelegate curDelegate = speechDataRemoved;
                do
                {
                    rvDelegate = curDelegate;
                    SpeechDataRemovedDelegate compareDelegate = (SpeechDataRemovedDelegate)System.Delegate.Combine(rvDelegate, value);
                    curDelegate = System.Threading.Interlocked.CompareExchange<SpeechDataRemovedDelegate>(ref speechDataRemoved, compareDelegate, rvDelegate);
                }
                while (curDelegate != rvDelegate);
            }
            // Same compare-and-swap retry as add. Delegate.Remove yields null once the last
            // handler is removed, which returns the field to the null state that the raise sites
            // test for.
            remove
            {
                SpeechDataRemovedDelegate rvDelegate;
                SpeechDataRemovedDelegate curDelegate = speechDataRemoved;
                do
                {
                    rvDelegate = curDelegate;
                    SpeechDataRemovedDelegate compareDelegate = (SpeechDataRemovedDelegate)System.Delegate.Remove(rvDelegate, value);
                    curDelegate = System.Threading.Interlocked.CompareExchange<SpeechDataRemovedDelegate>(ref speechDataRemoved, compareDelegate, rvDelegate);
                }
                while (curDelegate != rvDelegate);
            }
        }
        #endregion

        #region SpeechDataAdded
        private SpeechDataAddedDelegate speechDataAdded;

        /// <summary>
        /// Uses the same compare-and-swap subscribe/unsubscribe pattern as SpeechDataRemoved.
        /// </summary>
        public event SpeechDataAddedDelegate SpeechDataAdded
        {
            add
            {
                SpeechDataAddedDelegate rvDelegate;
                SpeechDataAddedDelegate curDelegate = speechDataAdded;
                do
                {
                    rvDelegate = curDelegate;
                    SpeechDataAddedDelegate compareDelegate = (SpeechDataAddedDelegate)System.Delegate.Combine(rvDelegate, value);
                    curDelegate = System.Threading.Interlocked.CompareExchange<SpeechDataAddedDelegate>(ref speechDataAdded, compareDelegate, rvDelegate);
                }
                while (curDelegate != rvDelegate);
            }
            remove
            {
                SpeechDataAddedDelegate rvDelegate;
                SpeechDataAddedDelegate curDelegate = speechDataAdded;
                do
                {
                    rvDelegate = curDelegate;
                    SpeechDataAddedDelegate compareDelegate = (SpeechDataAddedDelegate)System.Delegate.Remove(rvDelegate, value);
                    curDelegate = System.Threading.Interlocked.CompareExchange<SpeechDataAddedDelegate>(ref speechDataAdded, compareDelegate, rvDelegate);
                }
                while (curDelegate != rvDelegate);
            }
        }
        #endregion

        /// <summary>
        /// Hides List.Add with new, so calls made through a List&lt;SpeechData&gt; reference go to
        /// the base method and raise no events. Order is: store, SpeechDataAdded, hook the curve's
        /// change event, then DataSetChanged.
        /// </summary>
        public new void Add(SpeechData speechData)
        {
            base.Add(speechData);

            if (speechDataAdded != null)
            {
                speechDataAdded(this, speechData);
            }

            // Each call adds another handler, so adding the same curve twice makes one change in
            // it raise DataSetChanged twice.
            speechData.SpeechDataChanged += DataChanged;

            if (dataSetChanged != null)
            {
                dataSetChanged();
            }
        }

        /// <summary>
        /// Discards the change details; any change in any curve becomes a parameterless
        /// DataSetChanged.
        /// </summary>
        private void DataChanged(SpeechData speechData, SpeechDataChangeType changeType, SpeechPoint point)
        {
            if (dataSetChanged != null)
            {
                dataSetChanged();
            }
        }

        /// <summary>
        /// The bool from base.Remove is ignored, so both events fire even when the curve was not in
        /// the list.
        /// </summary>
        public new void Remove(SpeechData speechData)
        {
            base.Remove(speechData);

            if (speechDataRemoved != null)
            {
                speechDataRemoved(this, speechData);
            }

            if (dataSetChanged != null)
            {
                dataSetChanged();
            }
        }

        /// <summary>
        /// Candidates are curves on the given ear that hold a point at this intensity and score,
        /// where an int.MinValue result from FindPoint counts as no match. Conduction narrows the
        /// candidates only when more than one matches. Example: left-ear air and bone curves both
        /// hold the point, so conduction picks between them, while a single match is removed
        /// whatever its conduction.
        /// </summary>
        public bool RemoveCurve(EarSide earSide, int score, int intensity, ConductionTypes conductionType)
        {
            var objectToFind =
                this.Where(
                    speechData =>
                    speechData.EarSide == earSide &&
                    !(speechData.FindPoint(intensity, score) == int.MinValue));

            // Count() runs the lazy query, and FirstOrDefault runs it again, calling FindPoint on
            // every curve each time.
            if (objectToFind.Count() > 1)
            {
                objectToFind = objectToFind.Where(speechData => speechData.Conduction == conductionType);
            }

            var firstdefault = objectToFind.FirstOrDefault();

            if (firstdefault != null)
            {
                base.Remove(firstdefault);
                if (speechDataRemoved != null)
                {
                    speechDataRemoved(this, firstdefault);
                }

                if (dataSetChanged != null)
                {
                    dataSetChanged();
                }

                return true;
            }
            
            // DataSetChanged is raised even when nothing was removed.
            if (dataSetChanged != null)
            {
                dataSetChanged();
            }

            return false;
        }

        /// <summary>
        /// Returns a new list ordered by ear side, then Measurementtype. OrderBy is stable, so ties
        /// keep insertion order, and the set itself is left unchanged.
        /// </summary>
        public List<SpeechData> GetSortedList()
        {
            return this.OrderBy(speechData => speechData.EarSide).ThenBy(
                speechData => speechData.Measurementtype).ToList();


        }

        
        /// <summary>
        /// Each incoming curve first drops its existing event handlers. It is then added through
        /// Add, so it is hooked to this set and raises SpeechDataAdded and DataSetChanged once per
        /// item. The curves still remain in the source set.
        /// </summary>
        public void RestoreData(SpeechDataSet data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                data[i].ResetEvents();
                Add(data[i]);
            }
        }

        /// <summary>
        /// Picks the curve exactly as RemoveCurve does, but deletes only the matching point from
        /// it. The curve stays in the set, and no set-level event is raised here.
        /// </summary>
        public bool RemoveThreshold(EarSide earSide, int score, int intensity, ConductionTypes conductionType)
        {
            var objectToFind =
                this.Where(
                    speechData =>
                    speechData.EarSide == earSide &&
                    !(speechData.FindPoint(intensity, score) == int.MinValue));

            if (objectToFind.Count() > 1)
            {
                objectToFind = objectToFind.Where(speechData => speechData.Conduction == conductionType);
            }

            var firstdefault = objectToFind.FirstOrDefault();
            if (firstdefault != null)
            {
                firstdefault.DeleteThreshold(intensity, score);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches the first curve whose point list contains this point, according to SpeechPoint
        /// equality. The point is then deleted by its intensity and score.
        /// </summary>
        public bool RemoveThreshold(SpeechPoint speechPoint)
        {
            var speechData = this.FirstOrDefault(data => data.Curve.Contains(speechPoint));
            if (speechData == null)
            {
                return false;
            }

            speechData.DeleteThreshold(speechPoint.Intensity, speechPoint.Score);
            return true;
        }

        /// <summary>
        /// Curves are narrowed in turn by nearness, ear side and conduction. The count checks only
        /// skip filtering an empty set, so a result must satisfy all three. The point returned is
        /// the first one within the radius on the first matching curve, not necessarily the
        /// nearest.
        /// </summary>
        public SpeechPoint FindSpeechPoint(EarSide earSide, int score, int intensity, ConductionTypes conductionTypes, int radius)
        {
            var curves = this.Where(data => data.Curve.Any(m => pointIsNearToAnother(m, score, intensity, radius)));
            if (curves.Count() > 0)
            {
                curves = curves.Where(data => data.EarSide == earSide);
            }

            if (curves.Count() > 0)
            {
                curves = curves.Where(data => data.Conduction == conductionTypes);
            }
            if (curves.Count() == 0)
            {
                return null;
            }

            var selectedCurve = curves.First();
            return selectedCurve.Curve.First(
                          n => pointIsNearToAnother(n, score, intensity, radius));

        }

        /// <summary>
        /// Ignores ear and conduction, giving one entry per curve that has a point within the
        /// radius. If the same curve object is in the list twice, Dictionary.Add throws on the
        /// second.
        /// </summary>
        public Dictionary<SpeechData, SpeechPoint> FindSpeechPoints(int score, int intensity, int radius)
        {
            var result = new Dictionary<SpeechData, SpeechPoint>();
            foreach (var curve in this.Where(data => data.Curve.Any(m => pointIsNearToAnother(m, score, intensity, radius))))
            {
                result.Add(curve, curve.Curve.First(n => pointIsNearToAnother(n, score, intensity, radius)));
            }
            return result;
        }

        /// <summary>
        /// Uses Euclidean distance with a strict comparison. Example: point (intensity 50, score
        /// 80) and query (53, 84) give sqrt(9+16)=5, which misses for radius 5 and hits for radius
        /// 6. A radius of zero or less never matches.
        /// </summary>
        private static bool pointIsNearToAnother(SpeechPoint m, int score, int intensity, int radius)
        {
            return System.Math.Sqrt(System.Math.Pow(m.Intensity - intensity, 2) + System.Math.Pow(m.Score - score, 2)) < radius;
        }
        #region Dataset Changed
        /// <summary>
        /// Raised by Add, Remove, RemoveCurve and by any change in a contained curve.
        /// </summary>
        private DataSetChangedDelegate dataSetChanged;

        public event DataSetChangedDelegate DataSetChanged
        {
            add
            {
                DataSetChangedDelegate rvDelegate;
                DataSetChangedDelegate curDelegate = dataSetChanged;
                do
                {
                    rvDelegate = curDelegate;
                    DataSetChangedDelegate compareDelegate = (DataSetChangedDelegate)System.Delegate.Combine(rvDelegate, value);
                    curDelegate = System.Threading.Interlocked.CompareExchange<DataSetChangedDelegate>(ref dataSetChanged, compareDelegate, rvDelegate);
                }
                while (curDelegate != rvDelegate);
            }
            remove
            {
                DataSetChangedDelegate rvDelegate;
                DataSetChangedDelegate curDelegate = dataSetChanged;
                do
                {
                    rvDelegate = curDelegate;
                    DataSetChangedDelegate compareDelegate = (DataSetChangedDelegate)System.Delegate.Remove(rvDelegate, value);
                    curDelegate = System.Threading.Interlocked.CompareExchange<DataSetChangedDelegate>(ref dataSetChanged, compareDelegate, rvDelegate);
                }
                while (curDelegate != rvDelegate);
            }
        }
        #endregion


        /// <summary>
        /// Clears the added and removed subscribers and each curve's events. DataSetChanged
        /// subscribers are left in place.
        /// </summary>
        [SuppressMessage("ReSharper", "DelegateSubtraction")]
        public void ResetEvents()
        {
            speechDataAdded = null;
            speechDataRemoved = null;
            foreach (SpeechData speechData in this)
            {
                speechData.ResetEvents();
            }
        }

        #endregion
    }
}
