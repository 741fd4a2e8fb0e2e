/*
 * Lists the white-label variants as an internal enum. Members take implicit sequential values, so
 * default(WhiteLabel) is Renvatix3D, not None.
 */
namespace FCore
{
    internal enum WhiteLabel
    {
        Renvatix3D, BribeTo, Bratelor, G3D, BrileLor3D, CyriBex, Garneria3D, MiraTix, MicroForm, TalnoNex, Rensalix, MivimexDental, FENVATO, CalveDor, Telvetix, Ixvetix, Brinolia, Qualavik3D, DordaNor, CytaRel, Intrepid, Eldera, Sybelix, AlbeRio, CylaTec, Cyronor3D, TalroLia, ElderaLTE, Demo, Axtra3d, Jaltarix, Lorviro, PelvaVio, ValbeNoCamMC, ObleTo, Melvivio, TorreTro, VelvivikCam,
        PRIVEVIK, Tethonware, RenbeVik, Ralsarex, GaltaVio, None, DalriTra,
    }
}
