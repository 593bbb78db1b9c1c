// Placeholder: the renderer is a stand-in, no shader is written.
