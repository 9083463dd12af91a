using FarseerPhysics.Dynamics.Contacts;

/// <summary>
/// The object a physics Body carries as UserData. PhysicWorld passes it the contacts of its body
/// (other is the UserData of the body on the other side), and LogicFrame calls PostUpdate after
/// each world step. OnContactBegin returns false to disable the contact.
/// </summary>
public interface IBodyUserData
{
    bool OnContactBegin(Contact contact, IBodyUserData other);

    void OnContactEnd(Contact contact, IBodyUserData other);

    void OnContactPreSolve(Contact contact, IBodyUserData other);

    void OnContactPostSolve(Contact contact, IBodyUserData other);

    void PostUpdate();
}
