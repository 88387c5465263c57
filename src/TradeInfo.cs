public class TradeInfo {}
