using System;
using System.Collections.Generic;

namespace SELDAVEX.Common.DatabaseInterface
{
    /// <summary>
    /// A session of the host's patient database: its protocol document and its test records.
    /// </summary>
    public interface ISession
    {
        DateTime CreateDate { get; }

        string Report { get; set; }

        IProtocol Protocol { get; }

        IEnumerable<ITest> Tests { get; }

        object this[string propertyName] { get; }

        bool PropertyExists(string propertyName);

        /// <summary>
        /// Creates a new record of type T belonging to this session.
        /// </summary>
        T GetInstance<T>();
    }
}
