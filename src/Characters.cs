/// <summary>
/// The playable characters; the value is what AppData saves, so PIGGY must stay 0.
/// </summary>
public enum Characters {
    PIGGY,
    FROGGY,
    DOGGY
}
