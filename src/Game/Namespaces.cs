// Namespaces that scripts import without using anything in them.
namespace Game.GameFramework.Extensions.Data { }
namespace Game.GameFramework.Extensions.Event { }
namespace Game.UI.Extensions { }
