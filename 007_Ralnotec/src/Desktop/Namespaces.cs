// Namespaces that the Desktop forms import and use nothing from.
namespace Ralnotec.Desktop.AppProperties
{
}
