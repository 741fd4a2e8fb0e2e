// Stand-in for LogicNP.CryptoLicensing, a commercial licensing library that is not on NuGet.
// The program only uses the type name CryptoLicense (fields, parameters, casts); its instances come
// from the program's own embedded-resource invoker. No licence can be made or validated here.
namespace LogicNP.CryptoLicensing
{
    public class CryptoLicense
    {
    }
}
