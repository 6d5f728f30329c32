// Namespaces that the Desktop forms import and use nothing from.
namespace Ralnotec.Desktop.Common
{
}

namespace Ralnotec.Desktop.Orders
{
}

namespace Ralnotec.Desktop.BarDetector
{
}

namespace Ralnotec.Desktop.AppProperties
{
}
