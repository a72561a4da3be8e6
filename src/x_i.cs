/// <summary>
/// The object xClass.test makes.
/// </summary>
public class x_i : xClassBase {
}
