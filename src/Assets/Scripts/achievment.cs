// Marks a field that holds a Google Play Games achievement id (set in the scene).
public class achievment : System.Attribute {
}
