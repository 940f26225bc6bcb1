// StatusConditionController.cs imports this namespace; its StatusConditionType and AbilityType are
// the global enums, so the namespace declares nothing.
namespace Definitions
{
}
