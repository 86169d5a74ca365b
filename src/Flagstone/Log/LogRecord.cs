namespace Flagstone.Log
{
}
