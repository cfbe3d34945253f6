// The files name these core namespaces in usings, but use no type from them; declared here so the usings resolve.
namespace BosMon.Core { }
namespace BosMon.Config { }
namespace BosMon.Localization { }
