/// <summary>
/// Market.
/// </summary>
public enum Market {None, Amazon, GooglePlay, AppStore}
