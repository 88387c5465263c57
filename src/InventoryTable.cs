public class InventoryTable {}
