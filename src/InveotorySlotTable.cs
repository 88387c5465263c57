public class InveotorySlotTable {}
