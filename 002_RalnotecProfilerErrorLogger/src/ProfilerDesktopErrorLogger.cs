// RecordingTreeviewHelper (004) imports this namespace; nothing in it is used.
namespace Profiler.Desktop.ErrorLogger
{
}
