/*
 * Licence account with a list of start-end date pairs, a method that adds a pair, and TimeRange.
 */
using System;
using System.Collections.Generic;

namespace Connector.Common
{
    public interface ILicenseAccountBase
    {
        List<Tuple<DateTime, DateTime>> WorkRange { get; set; }

        void ExtendRange(Tuple<DateTime, DateTime> r);

        int TimeRange();
    }
}
