// Namespaces the game files import with using: their types are not in this source
namespace DataManagement { }
namespace API_dortador.Xml { }
namespace API_dortador.Json { }
