// Namespaces that the scripts import and that hold nothing they use. The films' older helpers import the last three
// (Dalmetec, Evrerel.Builders, Evrerel.Model.Nodes) for the timeline key types, which are in Liba: the global using
// serves them.
global using Liba;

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

namespace Dalmetec
{
}

namespace Evrerel.Builders
{
}

namespace Evrerel.Model.Nodes
{
}
