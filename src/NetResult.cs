/// <summary>
/// The kind byte that leads a compose answer (SC_ANS_COMPOSE), echoing the request's kind: 1 is a
/// brooch compose.
/// </summary>
public enum NetResult
{
	COMPOSE = 1,
}
