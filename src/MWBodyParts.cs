/*
 * Static holder for a generic extension method callable on a value of any type.
 */
using Ralleno.Common.Enums;
using Ralleno.Entities.User;

public static class MWBodyParts {
	public static string GetRequestableName<BodyPart>(this BodyPart bodyPart) {
        return null;
	}
}
