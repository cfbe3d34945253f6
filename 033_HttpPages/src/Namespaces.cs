// The files name these namespaces in usings, but use no type from them; declared here so the usings resolve.
namespace BosMon.Tools { }
namespace BosMon.MIORequests.Xml { }
namespace BosMon.Monitoring { }
namespace BosMon.Models.Channels { }
namespace BosMon.Logger { }
namespace BosMon.Config { }
namespace BosMon.Classes { }
namespace BosMon.ConnectorsBase.Coordinator { }
namespace BosMon.Data.ReferenceCodes { }
namespace BosMon.Exceptions.Xml { }
namespace BosMon.Data.Serialization.BosMon { }
namespace BosMon.Data.Telegrams.BosMon { }
namespace BosMon.Data.Telegrams.Addition { }
namespace BosMon.Data.Telegrams.Other { }
namespace BosMon.Data.Telegrams.RBL { }
namespace BosMon.Data.Telegrams.RTM { }
namespace BosMon.Data.Telegrams.Tmc { }
namespace BosMon.Data.Telegrams.Test { }

namespace HttpPages.Controllers { }
namespace HttpPages.Request { }
namespace HttpPages.Accounts { }
namespace HttpPages.Results { }
namespace HttpPages.ControllerGateway { }
namespace HttpPages.MIO { }
namespace HttpServer.Request.MultipartRequest.FormDataSection { }
namespace HttpServer.TokenService { }
