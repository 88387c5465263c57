public class LogTracer {}
