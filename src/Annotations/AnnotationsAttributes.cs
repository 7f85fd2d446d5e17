/*
 * Declares attributes that only carry metadata and hold no behaviour. The ones with state expose
 * it through public getters whose private setters are called only from their constructors.
 * MeansImplicitUseAttribute routes its three shorter constructors into the two-flag one, filling
 * any flag set that is left out with Default. PathReferenceAttribute is the one unsealed class
 * here, and AspMvcAreaAttribute, AspMvcPartialViewAttribute and AspMvcViewAttribute derive from
 * it. The location-format attributes take a format string that they never keep, so only the fact
 * that they are applied can be seen.
 */
using System;

namespace EmpireOfSmoke.Annotations
{
    /// <summary>
    /// Only classes can carry it, once each, and Inherited makes subclasses of an annotated class
    /// count as annotated too.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class MeansImplicitUseAttribute : Attribute
    {
        /// <summary>
        /// These are writable only inside the class, so after construction they hold whatever the
        /// constructor chain passed in.
        /// </summary>
        private ImplicitUseKindFlags useKindFlags;
        private ImplicitUseTargetFlags targetFlags;

        /// <summary>
        /// All three overloads end in the two-argument constructor, which is the single place where
        /// both flag sets are assigned; passing only a target set, for instance, leaves
        /// UseKindFlags at Default.
        /// </summary>
        public MeansImplicitUseAttribute()
            : this(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.Default)
        {
        }

        public MeansImplicitUseAttribute(ImplicitUseKindFlags useKindFlags)
            : this(useKindFlags, ImplicitUseTargetFlags.Default)
        {
        }

        public MeansImplicitUseAttribute(ImplicitUseTargetFlags targetFlags)
            : this(ImplicitUseKindFlags.Default, targetFlags)
        {
        }

        public MeansImplicitUseAttribute(ImplicitUseKindFlags useKindFlags, ImplicitUseTargetFlags targetFlags)
        {
            UseKindFlags = useKindFlags;
            TargetFlags = targetFlags;
        }

        [UsedImplicitly]
        public ImplicitUseKindFlags UseKindFlags
        {
            get { return useKindFlags; }
            private set { useKindFlags = value; }
        }

        [UsedImplicitly]
        public ImplicitUseTargetFlags TargetFlags
        {
            get { return targetFlags; }
            private set { targetFlags = value; }
        }
    }

    /// <summary>
    /// It has no AttributeUsage of its own, so the framework default applies: any target, one
    /// instance per target, inherited. Being marked with MeansImplicitUse puts this attribute class
    /// itself under that annotation.
    /// </summary>
    [MeansImplicitUse]
    public sealed class PublicAPIAttribute : Attribute
    {
        private string comment;

        public PublicAPIAttribute()
        {
        }

        public PublicAPIAttribute([NotNull] string comment)
        {
            Comment = comment;
        }

        [NotNull]
        public string Comment
        {
            get { return comment; }
            private set { comment = value; }
        }
    }
    
    /// <summary>
    /// A marker with no members; only its presence on a parameter carries meaning.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute
    {
    }

    /// <summary>
    /// A marker with no members, limited to methods.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute
    {
    }
    
    /// <summary>
    /// Left unsealed so that the view-related attributes below inherit BasePath. It applies only to
    /// parameters unless a subclass declares its own usage.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class PathReferenceAttribute : Attribute
    {
        private string basePath;

        public PathReferenceAttribute()
        {
        }

        /// <summary>
        /// The parameter is annotated with this same attribute type, and BasePath keeps the value
        /// unchanged.
        /// </summary>
        public PathReferenceAttribute([PathReference] string basePath)
        {
            BasePath = basePath;
        }

        [NotNull]
        public string BasePath
        {
            get { return basePath; }
            private set { basePath = value; }
        }
    }

    /// <summary>
    /// Assembly-level and repeatable, so several formats can be listed. The constructor ignores its
    /// argument, and the instance keeps no record of it; the five classes that follow work the same
    /// way.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute
    {
        public AspMvcAreaMasterLocationFormatAttribute(string format)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute
    {
        public AspMvcAreaPartialViewLocationFormatAttribute(string format)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute
    {
        public AspMvcAreaViewLocationFormatAttribute(string format)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcMasterLocationFormatAttribute : Attribute
    {
        public AspMvcMasterLocationFormatAttribute(string format)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute
    {
        public AspMvcPartialViewLocationFormatAttribute(string format)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcViewLocationFormatAttribute : Attribute
    {
        public AspMvcViewLocationFormatAttribute(string format)
        {
        }
    }
    
    /// <summary>
    /// Usable on a parameter or a method. AnonymousProperty keeps the optional name passed to the
    /// second constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcActionAttribute : Attribute
    {
        private string anonymousProperty;

        public AspMvcActionAttribute()
        {
        }

        public AspMvcActionAttribute([NotNull] string anonymousProperty)
        {
            AnonymousProperty = anonymousProperty;
        }

        [NotNull]
        public string AnonymousProperty
        {
            get { return anonymousProperty; }
            private set { anonymousProperty = value; }
        }
    }

    /// <summary>
    /// Inherits BasePath from PathReferenceAttribute, but both constructors call the base's
    /// parameterless one, so BasePath is never set through this type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcAreaAttribute : PathReferenceAttribute
    {
        private string anonymousProperty;

        public AspMvcAreaAttribute()
        {
        }

        public AspMvcAreaAttribute([NotNull] string anonymousProperty)
        {
            AnonymousProperty = anonymousProperty;
        }

        [NotNull]
        public string AnonymousProperty
        {
            get { return anonymousProperty; }
            private set { anonymousProperty = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcControllerAttribute : Attribute
    {
        private string anonymousProperty;

        public AspMvcControllerAttribute()
        {
        }

        public AspMvcControllerAttribute([NotNull] string anonymousProperty)
        {
            AnonymousProperty = anonymousProperty;
        }

        [NotNull]
        public string AnonymousProperty
        {
            get { return anonymousProperty; }
            private set { anonymousProperty = value; }
        }
    }
    
    /// <summary>
    /// Parameter markers with no state; only their presence matters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute
    {  
    }
    
    /// <summary>
    /// Adds no members; its own AttributeUsage widens the base's parameter-only target to methods
    /// as well.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public sealed class AspMvcSupressViewErrorAttribute : Attribute
    {  
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute
    {  
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcTemplateAttribute : Attribute
    {  
    }
    
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public sealed class AspMvcActionSelectorAttribute : Attribute
    {
    }

    /// <summary>
    /// Applies to parameters, fields and properties, and Name holds the value given to the
    /// one-argument constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
    public sealed class HtmlElementAttributesAttribute : Attribute
    {
        private string name;

        public HtmlElementAttributesAttribute()
        {
        }

        public HtmlElementAttributesAttribute([NotNull] string name)
        {
            Name = name;
        }

        [NotNull]
        public string Name
        {
            get { return name; }
            private set { name = value; }
        }
    }
    
    /// <summary>
    /// Unlike the previous attribute it has no parameterless constructor, so a name must always be
    /// supplied.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
    public sealed class HtmlAttributeValueAttribute : Attribute
    {
        private string name;

        public HtmlAttributeValueAttribute([NotNull] string name)
        {
            Name = name;
        }

        [NotNull]
        public string Name
        {
            get { return name; }
            private set { name = value; }
        }
    }
    
    /// <summary>
    /// A marker with no state, for parameters or methods.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method, Inherited = true)]
    public sealed class RazorSectionAttribute : Attribute
    {
    }
}
