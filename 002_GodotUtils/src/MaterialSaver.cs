/*
 * Writes a ShaderMaterial into a folder as material.tres, and its shader as shader.gdshader unless
 * the shader path marks it as embedded. Each shader parameter holding a Resource is saved as its
 * name plus .tres, and any noise that resource exposes through get_noise is saved as its name plus
 * _noise.tres. Every write goes through SaveResource, which duplicates embedded resources and logs
 * success or the error code instead of throwing.
 */
using Godot;

public class MaterialSaver
{
    public static void SaveMaterialWithDependencies(ShaderMaterial material, string targetFolder)
    {
        // Creates the folder and any parents before saving; the returned error is not checked.
        DirAccess.MakeDirRecursiveAbsolute(targetFolder);

        // Сохраняем сам материал
        string materialPath = System.IO.Path.Combine(targetFolder, "material.tres");
        SaveResource(material, materialPath);

        // Проверяем, нужно ли сохранять шейдер
        if (material.Shader != null && !material.Shader.ResourcePath.Contains("::"))
        {
            // То есть встроенные в файл сохранять не нужно
            string shaderPath = System.IO.Path.Combine(targetFolder, "shader.gdshader");
            SaveResource(material.Shader, shaderPath);
        }
        // Параметры
        if (material.Shader != null)
        {
            // The parameter list comes from the RenderingServer through the shader's RID, and each
            // entry is a dictionary with a "name" key.
            Godot.Collections.Array<Godot.Collections.Dictionary> parameters = RenderingServer.GetShaderParameterList(material.Shader.GetRid());
            foreach (Godot.Collections.Dictionary param in parameters)
            {
                string paramName = param["name"].As<string>();
                Variant paramValue = material.GetShaderParameter(paramName);

                // Если параметр — ресурс (например, Texture), сохраняем его тоже
                if (paramValue.VariantType == Variant.Type.Object)
                {
                    if (paramValue.AsGodotObject() is Resource resource)
                    {
                        // The parameter name becomes the file name, so a parameter albedo_tex is
                        // saved as albedo_tex.tres in the target folder.
                        string resourcePath = System.IO.Path.Combine(targetFolder, paramName + ".tres");
                        SaveResource(resource, resourcePath);
                        // Если ресурс - NoiseTexture2D, сохраняем и его зависимости
                        // Duck-typed by method name, so any resource exposing get_noise gets its
                        // noise saved too, not only NoiseTexture2D.
                        if (resource.HasMethod("get_noise"))
                        {
                            // get_noise is called dynamically, and its result is saved only if it
                            // is an object that is a Resource.
                            Variant noiseVar = resource.Call("get_noise");
                            if (noiseVar.VariantType == Variant.Type.Object)
                            {
                                Resource noiseResource = noiseVar.AsGodotObject() as Resource;
                                if (noiseResource != null)
                                {
                                    string noisePath = System.IO.Path.Combine(targetFolder, paramName + "_noise.tres");
                                    SaveResource(noiseResource, noisePath);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private static void SaveResource(Resource resource, string path)
    {
        // Paths containing "::" belong to resources embedded in another file. Such a resource is
        // duplicated and the copy is saved, so the material still refers to the embedded original.
        if(resource.ResourcePath.Contains("::"))
        {
            resource = resource.Duplicate();
            GD.Print("Создана уникальная копия для " + resource.ResourceName);
        }

        // Failures are only printed with PrintErr; the caller gets no error and goes on saving the
        // remaining resources.
        Error result = ResourceSaver.Save(resource, path);
        if (result == Error.Ok)
        {
            GD.Print($"Сохранено: {path}");
        }
        else
        {
            GD.PrintErr($"Ошибка сохранения {path}: {result}");
        }
    }
}
