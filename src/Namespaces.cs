// Namespaces that the scripts import and that hold nothing they use.
namespace Evrerel.GameState
{
}

namespace Evrerel.IO
{
}

namespace ObjectsInfo
{
}

namespace Evrerel.SolarWalk.Logic
{
}

namespace Evrerel.SolarWalk.OpenGL
{
}
