// Namespaces that files name in their using lines and that hold nothing the game uses.
namespace server.Common.Item { }
namespace DataProvider { }
namespace DataModels.JsonModels { }
