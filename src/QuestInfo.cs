public class QuestInfo {}
