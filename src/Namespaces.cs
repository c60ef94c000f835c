// Namespaces the files import and take nothing from.
namespace Constants { public static class DTConsts { } }
namespace Core.Poker { }
namespace Poker { }
namespace Cards { }
namespace Engine.Cards { }
namespace Game { }
namespace TweenNamespace { }
namespace Engine.Data { }
namespace Engine.Source.Common { }
namespace Engine.Connections { }
namespace Engine.Serializations { }
namespace Engine.LSystem { }
namespace Engine.Constatnts { }
namespace Engine.Networking { }
namespace OFC.Controller { }
namespace OFC.FaceBook { }
namespace Protocols.Formatter.ProtocolModel.ResponseSFS { }
namespace NetworkIO.NetworkSystem { }
namespace PELNOVIK.UI { }
namespace PELNOVIK.StoreLight { }
namespace Elvinex.Helpers.ExtensionMethods { }
namespace PELNOVIK.Data { }
