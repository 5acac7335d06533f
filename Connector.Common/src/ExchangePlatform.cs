namespace Connector.Common
{
    public enum ExchangePlatform
    {
        Ecod,
        Courier,
        EdiExpress,
        /// <summary>
        /// Pseudo-value used when reading settings, not a real platform.
        /// </summary>
        Any, // для корректного чтения настроек
        Syletro,

        // Other names of the same platforms (licences, routers and relation stores are bound and
        // asked under them). Aliases share the value, so a Ninject name made with ToString() is
        // the same string on both sides, whichever alias the runtime chooses to print.
        Express = EdiExpress,
        ExpressEDI = EdiExpress,
        Eds = EdiExpress,
        Prizma = EdiExpress,
        EDI_DALNERIX = Ecod,
        DalneRixEDI = Ecod,
    }
}
