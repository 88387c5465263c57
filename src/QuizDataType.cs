/// <summary>
/// The sub-message byte of the OX and team quiz in the game-mode packets (CS_REQ_GAMEMODE /
/// SC_ANS_GAMEMODE with a quiz mode); QUIZ_START is followed by QUIZ_START_CHANCE or
/// QUIZ_START_NOR.
/// </summary>
public enum QuizDataType
{
	QUIZ_START_CHANCE = 1,
	QUIZ_START_NOR = 2,
	INFO = 10,
	QUIZ_START = 11,
	QUIZ_DECISION = 12,
	QUIZ_CHANCE_USE_PERCENT = 13,
	QUIZ_SPIN = 14,
	QUIZ_ORDER_USER = 15,
}
