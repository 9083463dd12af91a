/*
 * Static helpers that each forward one property write or method call to a Farseer Body, with
 * TrueSync TSVector2 for vectors, so all body state changes and forces can go through one class.
 * None adds checks or conversions: each passes the value on as given. Passing a null body throws
 * NullReferenceException on the first access.
 */
using FarseerPhysics.Dynamics;
using TrueSync;

public static class PhysicsUtility {
  public static void SetBodyType(Body body, BodyType type) {
    body.BodyType = type;
  }

  public static void SetLinearVelocity(Body body, TSVector2 value) {
    body.LinearVelocity = value;
  }

  /// <summary>
  /// Angular values, masses and material settings here are plain floats; only positions,
  /// velocities, forces and impulses use TSVector2.
  /// </summary>
  public static void SetAngularVelocity(Body body, float value) {
    body.AngularVelocity = value;
  }

  public static void SetLinearDamping(Body body, float value) {
    body.LinearDamping = value;
  }

  public static void SetAngularDamping(Body body, float value) {
    body.AngularDamping = value;
  }

  public static void SetFixedRotation(Body body, bool value) {
    body.FixedRotation = value;
  }

  public static void SetPosition(Body body, TSVector2 value) {
    body.Position = value;
  }

  public static void SetRotation(Body body, float value) {
    body.Rotation = value;
  }

  public static void SetLocalCenter(Body body, TSVector2 value) {
    body.LocalCenter = value;
  }

  public static void SetMass(Body body, float value) {
    body.Mass = value;
  }

  public static void SetInertia(Body body, float value) {
    body.Inertia = value;
  }

  public static void SetRestitution(Body body, float value) {
    body.Restitution = value;
  }

  public static void SetFriction(Body body, float value) {
    body.Friction = value;
  }

  /// <summary>
  /// The ref overload hands the caller's vector over by reference; the other passes it by value.
  /// </summary>
  public static void SetTransform(Body body, ref TSVector2 position, float rotation) {
    body.SetTransform(ref position, rotation);
  }

  public static void SetTransform(Body body, TSVector2 position, float rotation) {
    body.SetTransform(position, rotation);
  }

  /// <summary>
  /// Forwards to Farseer's SetTransformIgnoreContacts, which takes an angle in the same place as
  /// rotation in SetTransform.
  /// </summary>
  public static void SetTransformIgnoreContacts(Body body, ref TSVector2 position, float angle) {
    body.SetTransformIgnoreContacts(ref position, angle);
  }

  /// <summary>
  /// A force given with a point acts at that world point and can add torque; overloads without a
  /// point act at the centre of mass.
  /// </summary>
  public static void ApplyForce(Body body, TSVector2 force, TSVector2 point) {
    body.ApplyForce(force, point);
  }

  public static void ApplyForce(Body body, ref TSVector2 force) {
    body.ApplyForce(ref force);
  }

  public static void ApplyForce(Body body, TSVector2 force) {
    body.ApplyForce(force);
  }

  public static void ApplyForce(Body body, ref TSVector2 force, ref TSVector2 point) {
    body.ApplyForce(ref force, ref point);
  }

  public static void ApplyTorque(Body body, float torque) {
    body.ApplyTorque(torque);
  }

  /// <summary>
  /// Impulses change velocity at once, while forces act during the next world step.
  /// </summary>
  public static void ApplyLinearImpulse(Body body, TSVector2 impulse) {
    body.ApplyLinearImpulse(impulse);
  }

  public static void ApplyLinearImpulse(Body body, TSVector2 impulse, TSVector2 point) {
    body.ApplyLinearImpulse(impulse, point);
  }

  public static void ApplyLinearImpulse(Body body, ref TSVector2 impulse) {
    body.ApplyLinearImpulse(ref impulse);
  }

  public static void ApplyLinearImpulse(Body body, ref TSVector2 impulse, ref TSVector2 point) {
    body.ApplyLinearImpulse(ref impulse, ref point);
  }

  public static void ApplyAngularImpulse(Body body, float impulse) {
    body.ApplyAngularImpulse(impulse);
  }
}
