/*
 * Whether a call uses hook signalling or connects directly; zero means signalling.
 */
namespace TetraInput.Models;

public enum HOOK
{
	HookSignalling,
	Direct
}
