/// <summary>
/// The kind byte that leads a compose answer (SC_ANS_COMPOSE), echoing the request's kind: 1 is a
/// brooch compose. Constants, as the answer's handler switches on the raw byte.
/// </summary>
public static class NetResult
{
	public const byte COMPOSE = 1;
}
