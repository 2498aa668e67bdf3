/*
 * Pairs a settable parameterIndex with a read-only ParameterTexture, ptex.
 */
using UnityEngine;

namespace Coffee.UIExtensions
{
	public interface IParameterTexture
	{
		int parameterIndex { get; set; }
		ParameterTexture ptex { get; }
	}
}
